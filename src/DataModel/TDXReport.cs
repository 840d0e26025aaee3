namespace TDXGui.DataModel {
}
