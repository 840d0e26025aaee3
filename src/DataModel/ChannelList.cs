/*
 * Keeps per-system tables of channel entries, each holding a leading number, a frequency value, a
 * name and a spacing string, and picks one pair of tables for the system name given to the
 * constructor. Every table is an instance field filled by its initializer, so each ChannelList
 * object owns its own entry objects. The constructor points _currentSystemPAL and
 * _currentSystemDVBT at one PAL-named and one DVBT-named table. Callers read that pair through
 * CurrentPAL and CurrentDVBT, or read any table directly through its property. GetIndex maps a
 * name to a leading number by searching only the chosen PAL-named table, and NextChannel hands out
 * a running counter that starts at 1.
 */
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    /// <summary>
    /// Each table is a separate List, and both the table properties and the current-system
    /// properties return the list object itself. An edit made through one path, such as clearing
    /// IsEnabled on an entry, therefore shows up through the other whenever that table is the
    /// selected one. Nothing here sorts, copies or validates the tables. The order written in each
    /// initializer is the order that callers and GetIndex see. In every table as built, leading
    /// numbers rise by one from entry to entry and frequency values strictly increase.
    /// </summary>
    public class ChannelList
    {
        /// <summary>
        /// Holds a reference to whichever PAL-named table the constructor matched, not a copy. It
        /// stays null when the system name matches none of the six fixed names. GetIndex iterates
        /// this list and no other, so the mapping from name to number always comes from the
        /// PAL-named table, even when a caller is working with the DVBT-named one.
        /// </summary>
        private List<ChannelListElement> _currentSystemPAL;
        /// <summary>
        /// The DVBT-named partner of _currentSystemPAL. It is set in the same constructor branch,
        /// so the two fields are either both null or both set. Within this class it is read only by
        /// CurrentDVBT. In every pair except L, its entries have the same names, leading numbers
        /// and order as the PAL-named partner. DvbtL has one entry more than PalL.
        /// </summary>
        private List<ChannelListElement> _currentSystemDVBT;
        private int _8MHzIndex = 1;
        /// <summary>
        /// Backs NextChannel. It starts at 1 here, and the constructor sets it to 1 again before
        /// any system test, so it is 1 after construction whatever name was passed. It has no link
        /// to the tables: nothing limits it to the leading numbers of the chosen table, and nothing
        /// resets it when the tables change.
        /// </summary>
        private int _nextChannel = 1;
        /// <summary>
        /// 98 entries with leading numbers 4 to 101. The 28 entries numbered 4 to 31 (S01 to S10,
        /// E05 to E12, S11 to S20) pass "7" and sit 7000 apart, from 105250 to 294250. S21, number
        /// 32, jumps 9000 to 303250. From there to CH69 at 855250, every entry has the default "8"
        /// and steps by 8000. The S21-to-CH69 frequency values are the same as in PalI, PalDK and
        /// the S/CH part of PalL, but the leading numbers differ by table: S21 is 32 here, 17 in
        /// PalI, 30 in PalDK and 16 in PalL.
        /// </summary>
        private List<ChannelListElement> PalBG = new List<ChannelListElement>
                                          {
                                              new ChannelListElement(4, 105250, "S01", "7"),
                                              new ChannelListElement(5, 112250, "S02", "7"),
                                              new ChannelListElement(6, 119250, "S03", "7"),
                                              new ChannelListElement(7, 126250, "S04", "7"),
                                              new ChannelListElement(8, 133250, "S05", "7"),
                                              new ChannelListElement(9, 140250, "S06", "7"),
                                              new ChannelListElement(10, 147250, "S07", "7"),
                                              new ChannelListElement(11, 154250, "S08", "7"),
                                              new ChannelListElement(12, 161250, "S09", "7"),
                                              new ChannelListElement(13, 168250, "S10", "7"),
                                              new ChannelListElement(14, 175250, "E05", "7"),
                                              new ChannelListElement(15, 182250, "E06", "7"),
                                              new ChannelListElement(16, 189250, "E07", "7"),
                                              new ChannelListElement(17, 196250, "E08", "7"),
                                              new ChannelListElement(18, 203250, "E09", "7"),
                                              new ChannelListElement(19, 210250, "E10", "7"),
                                              new ChannelListElement(20, 217250, "E11", "7"),
                                              new ChannelListElement(21, 224250, "E12", "7"),
                                              new ChannelListElement(22, 231250, "S11", "7"),
                                              new ChannelListElement(23, 238250, "S12", "7"),
                                              new ChannelListElement(24, 245250, "S13", "7"),
                                              new ChannelListElement(25, 252250, "S14", "7"),
                                              new ChannelListElement(26, 259250, "S15", "7"),
                                              new ChannelListElement(27, 266250, "S16", "7"),
                                              new ChannelListElement(28, 273250, "S17", "7"),
                                              new ChannelListElement(29, 280250, "S18", "7"),
                                              new ChannelListElement(30, 287250, "S19", "7"),
                                              new ChannelListElement(31, 294250, "S20", "7"),
                                              new ChannelListElement(32, 303250, "S21"),
                                              new ChannelListElement(33, 311250, "S22"),
                                              new ChannelListElement(34, 319250, "S23"),
                                              new ChannelListElement(35, 327250, "S24"),
                                              new ChannelListElement(36, 335250, "S25"),
                                              new ChannelListElement(37, 343250, "S26"),
                                              new ChannelListElement(38, 351250, "S27"),
                                              new ChannelListElement(39, 359250, "S28"),
                                              new ChannelListElement(40, 367250, "S29"),
                                              new ChannelListElement(41, 375250, "S30"),
                                              new ChannelListElement(42, 383250, "S31"),
                                              new ChannelListElement(43, 391250, "S32"),
                                              new ChannelListElement(44, 399250, "S33"),
                                              new ChannelListElement(45, 407250, "S34"),
                                              new ChannelListElement(46, 415250, "S35"),
                                              new ChannelListElement(47, 423250, "S36"),
                                              new ChannelListElement(48, 431250, "S37"),
                                              new ChannelListElement(49, 439250, "S38"),
                                              new ChannelListElement(50, 447250, "S39"),
                                              new ChannelListElement(51, 455250, "S40"),
                                              new ChannelListElement(52, 463250, "S41"),
                                              new ChannelListElement(53, 471250, "CH21"),
                                              new ChannelListElement(54, 479250, "CH22"),
                                              new ChannelListElement(55, 487250, "CH23"),
                                              new ChannelListElement(56, 495250, "CH24"),
                                              new ChannelListElement(57, 503250, "CH25"),
                                              new ChannelListElement(58, 511250, "CH26"),
                                              new ChannelListElement(59, 519250, "CH27"),
                                              new ChannelListElement(60, 527250, "CH28"),
                                              new ChannelListElement(61, 535250, "CH29"),
                                              new ChannelListElement(62, 543250, "CH30"),
                                              new ChannelListElement(63, 551250, "CH31"),
                                              new ChannelListElement(64, 559250, "CH32"),
                                              new ChannelListElement(65, 567250, "CH33"),
                                              new ChannelListElement(66, 575250, "CH34"),
                                              new ChannelListElement(67, 583250, "CH35"),
                                              new ChannelListElement(68, 591250, "CH36"),
                                              new ChannelListElement(69, 599250, "CH37"),
                                              new ChannelListElement(70, 607250, "CH38"),
                                              new ChannelListElement(71, 615250, "CH39"),
                                              new ChannelListElement(72, 623250, "CH40"),
                                              new ChannelListElement(73, 631250, "CH41"),
                                              new ChannelListElement(74, 639250, "CH42"),
                                              new ChannelListElement(75, 647250, "CH43"),
                                              new ChannelListElement(76, 655250, "CH44"),
                                              new ChannelListElement(77, 663250, "CH45"),
                                              new ChannelListElement(78, 671250, "CH46"),
                                              new ChannelListElement(79, 679250, "CH47"),
                                              new ChannelListElement(80, 687250, "CH48"),
                                              new ChannelListElement(81, 695250, "CH49"),
                                              new ChannelListElement(82, 703250, "CH50"),
                                              new ChannelListElement(83, 711250, "CH51"),
                                              new ChannelListElement(84, 719250, "CH52"),
                                              new ChannelListElement(85, 727250, "CH53"),
                                              new ChannelListElement(86, 735250, "CH54"),
                                              new ChannelListElement(87, 743250, "CH55"),
                                              new ChannelListElement(88, 751250, "CH56"),
                                              new ChannelListElement(89, 759250, "CH57"),
                                              new ChannelListElement(90, 767250, "CH58"),
                                              new ChannelListElement(91, 775250, "CH59"),
                                              new ChannelListElement(92, 783250, "CH60"),
                                              new ChannelListElement(93, 791250, "CH61"),
                                              new ChannelListElement(94, 799250, "CH62"),
                                              new ChannelListElement(95, 807250, "CH63"),
                                              new ChannelListElement(96, 815250, "CH64"),
                                              new ChannelListElement(97, 823250, "CH65"),
                                              new ChannelListElement(98, 831250, "CH66"),
                                              new ChannelListElement(99, 839250, "CH67"),
                                              new ChannelListElement(100, 847250, "CH68"),
                                              new ChannelListElement(101, 855250, "CH69")
                                          };

        /// <summary>
        /// Has the same 98 names, leading numbers and spacing strings as PalBG, in the same order,
        /// so position p in one list holds the same name as position p in the other. Each frequency
        /// is the PalBG value plus an offset that depends on spacing. It is 2250 for the "7"
        /// entries (S01 105250 becomes 107500) and 2750 for the "8" entries (S21 303250 becomes
        /// 306000). The S20-to-S21 gap here is therefore 9500 (296500 to 306000). From S21 on,
        /// values are multiples of 1000 stepping by 8000, up to 858000 for CH69.
        /// </summary>
        private List<ChannelListElement> Dvbt_BG = new List<ChannelListElement>
                                          {
                                              new ChannelListElement(4, 107500, "S01", "7"),
                                              new ChannelListElement(5, 114500, "S02", "7"),
                                              new ChannelListElement(6, 121500, "S03", "7"),
                                              new ChannelListElement(7, 128500, "S04", "7"),
                                              new ChannelListElement(8, 135500, "S05", "7"),
                                              new ChannelListElement(9, 142500, "S06", "7"),
                                              new ChannelListElement(10, 149500, "S07", "7"),
                                              new ChannelListElement(11, 156500, "S08", "7"),
                                              new ChannelListElement(12, 163500, "S09", "7"),
                                              new ChannelListElement(13, 170500, "S10", "7"),
                                              new ChannelListElement(14, 177500, "E05", "7"),
                                              new ChannelListElement(15, 184500, "E06", "7"),
                                              new ChannelListElement(16, 191500, "E07", "7"),
                                              new ChannelListElement(17, 198500, "E08", "7"),
                                              new ChannelListElement(18, 205500, "E09", "7"),
                                              new ChannelListElement(19, 212500, "E10", "7"),
                                              new ChannelListElement(20, 219500, "E11", "7"),
                                              new ChannelListElement(21, 226500, "E12", "7"),
                                              new ChannelListElement(22, 233500, "S11", "7"),
                                              new ChannelListElement(23, 240500, "S12", "7"),
                                              new ChannelListElement(24, 247500, "S13", "7"),
                                              new ChannelListElement(25, 254500, "S14", "7"),
                                              new ChannelListElement(26, 261500, "S15", "7"),
                                              new ChannelListElement(27, 268500, "S16", "7"),
                                              new ChannelListElement(28, 275500, "S17", "7"),
                                              new ChannelListElement(29, 282500, "S18", "7"),
                                              new ChannelListElement(30, 289500, "S19", "7"),
                                              new ChannelListElement(31, 296500, "S20", "7"),
                                              new ChannelListElement(32, 306000, "S21"),
                                              new ChannelListElement(33, 314000, "S22"),
                                              new ChannelListElement(34, 322000, "S23"),
                                              new ChannelListElement(35, 330000, "S24"),
                                              new ChannelListElement(36, 338000, "S25"),
                                              new ChannelListElement(37, 346000, "S26"),
                                              new ChannelListElement(38, 354000, "S27"),
                                              new ChannelListElement(39, 362000, "S28"),
                                              new ChannelListElement(40, 370000, "S29"),
                                              new ChannelListElement(41, 378000, "S30"),
                                              new ChannelListElement(42, 386000, "S31"),
                                              new ChannelListElement(43, 394000, "S32"),
                                              new ChannelListElement(44, 402000, "S33"),
                                              new ChannelListElement(45, 410000, "S34"),
                                              new ChannelListElement(46, 418000, "S35"),
                                              new ChannelListElement(47, 426000, "S36"),
                                              new ChannelListElement(48, 434000, "S37"),
                                              new ChannelListElement(49, 442000, "S38"),
                                              new ChannelListElement(50, 450000, "S39"),
                                              new ChannelListElement(51, 458000, "S40"),
                                              new ChannelListElement(52, 466000, "S41"),
                                              new ChannelListElement(53, 474000, "CH21"),
                                              new ChannelListElement(54, 482000, "CH22"),
                                              new ChannelListElement(55, 490000, "CH23"),
                                              new ChannelListElement(56, 498000, "CH24"),
                                              new ChannelListElement(57, 506000, "CH25"),
                                              new ChannelListElement(58, 514000, "CH26"),
                                              new ChannelListElement(59, 522000, "CH27"),
                                              new ChannelListElement(60, 530000, "CH28"),
                                              new ChannelListElement(61, 538000, "CH29"),
                                              new ChannelListElement(62, 546000, "CH30"),
                                              new ChannelListElement(63, 554000, "CH31"),
                                              new ChannelListElement(64, 562000, "CH32"),
                                              new ChannelListElement(65, 570000, "CH33"),
                                              new ChannelListElement(66, 578000, "CH34"),
                                              new ChannelListElement(67, 586000, "CH35"),
                                              new ChannelListElement(68, 594000, "CH36"),
                                              new ChannelListElement(69, 602000, "CH37"),
                                              new ChannelListElement(70, 610000, "CH38"),
                                              new ChannelListElement(71, 618000, "CH39"),
                                              new ChannelListElement(72, 626000, "CH40"),
                                              new ChannelListElement(73, 634000, "CH41"),
                                              new ChannelListElement(74, 642000, "CH42"),
                                              new ChannelListElement(75, 650000, "CH43"),
                                              new ChannelListElement(76, 658000, "CH44"),
                                              new ChannelListElement(77, 666000, "CH45"),
                                              new ChannelListElement(78, 674000, "CH46"),
                                              new ChannelListElement(79, 682000, "CH47"),
                                              new ChannelListElement(80, 690000, "CH48"),
                                              new ChannelListElement(81, 698000, "CH49"),
                                              new ChannelListElement(82, 706000, "CH50"),
                                              new ChannelListElement(83, 714000, "CH51"),
                                              new ChannelListElement(84, 722000, "CH52"),
                                              new ChannelListElement(85, 730000, "CH53"),
                                              new ChannelListElement(86, 738000, "CH54"),
                                              new ChannelListElement(87, 746000, "CH55"),
                                              new ChannelListElement(88, 754000, "CH56"),
                                              new ChannelListElement(89, 762000, "CH57"),
                                              new ChannelListElement(90, 770000, "CH58"),
                                              new ChannelListElement(91, 778000, "CH59"),
                                              new ChannelListElement(92, 786000, "CH60"),
                                              new ChannelListElement(93, 794000, "CH61"),
                                              new ChannelListElement(94, 802000, "CH62"),
                                              new ChannelListElement(95, 810000, "CH63"),
                                              new ChannelListElement(96, 818000, "CH64"),
                                              new ChannelListElement(97, 826000, "CH65"),
                                              new ChannelListElement(98, 834000, "CH66"),
                                              new ChannelListElement(99, 842000, "CH67"),
                                              new ChannelListElement(100, 850000, "CH68"),
                                              new ChannelListElement(101, 858000, "CH69")
                                          };

        /// <summary>
        /// 86 entries numbered 1 to 86, none passing a spacing, so every entry gets "8". There is
        /// no 7000 band as in PalBG: from I04 at 175250 to CH69 at 855250, each entry is exactly
        /// 8000 above the one before. An entry's value is therefore 175250 + (leading number − 1) ×
        /// 8000. For S21, number 17, that gives 175250 + 16 × 8000 = 303250. Under system I,
        /// GetIndex returns 1 to 86 for names listed here. PalBG names such as S01 or E05 are
        /// absent, so they return 0.
        /// </summary>
        private List<ChannelListElement> PalI = new List<ChannelListElement>
                                       {
                                           new ChannelListElement(1, 175250, "I04"),
                                           new ChannelListElement(2, 183250, "I05"),
                                           new ChannelListElement(3, 191250, "I06"),
                                           new ChannelListElement(4, 199250, "I07"),
                                           new ChannelListElement(5, 207250, "I08"),
                                           new ChannelListElement(6, 215250, "I09"),
                                           new ChannelListElement(7, 223250, "I10"),
                                           new ChannelListElement(8, 231250, "I11"),
                                           new ChannelListElement(9, 239250, "I12"),
                                           new ChannelListElement(10, 247250, "I13"),
                                           new ChannelListElement(11, 255250, "I14"),
                                           new ChannelListElement(12, 263250, "I15"),
                                           new ChannelListElement(13, 271250, "I16"),
                                           new ChannelListElement(14, 279250, "I17"),
                                           new ChannelListElement(15, 287250, "I18"),
                                           new ChannelListElement(16, 295250, "I19"),
                                           new ChannelListElement(17, 303250, "S21"),
                                           new ChannelListElement(18, 311250, "S22"),
                                           new ChannelListElement(19, 319250, "S23"),
                                           new ChannelListElement(20, 327250, "S24"),
                                           new ChannelListElement(21, 335250, "S25"),
                                           new ChannelListElement(22, 343250, "S26"),
                                           new ChannelListElement(23, 351250, "S27"),
                                           new ChannelListElement(24, 359250, "S28"),
                                           new ChannelListElement(25, 367250, "S29"),
                                           new ChannelListElement(26, 375250, "S30"),
                                           new ChannelListElement(27, 383250, "S31"),
                                           new ChannelListElement(28, 391250, "S32"),
                                           new ChannelListElement(29, 399250, "S33"),
                                           new ChannelListElement(30, 407250, "S34"),
                                           new ChannelListElement(31, 415250, "S35"),
                                           new ChannelListElement(32, 423250, "S36"),
                                           new ChannelListElement(33, 431250, "S37"),
                                           new ChannelListElement(34, 439250, "S38"),
                                           new ChannelListElement(35, 447250, "S39"),
                                           new ChannelListElement(36, 455250, "S40"),
                                           new ChannelListElement(37, 463250, "S41"),
                                           new ChannelListElement(38, 471250, "CH21"),
                                           new ChannelListElement(39, 479250, "CH22"),
                                           new ChannelListElement(40, 487250, "CH23"),
                                           new ChannelListElement(41, 495250, "CH24"),
                                           new ChannelListElement(42, 503250, "CH25"),
                                           new ChannelListElement(43, 511250, "CH26"),
                                           new ChannelListElement(44, 519250, "CH27"),
                                           new ChannelListElement(45, 527250, "CH28"),
                                           new ChannelListElement(46, 535250, "CH29"),
                                           new ChannelListElement(47, 543250, "CH30"),
                                           new ChannelListElement(48, 551250, "CH31"),
                                           new ChannelListElement(49, 559250, "CH32"),
                                           new ChannelListElement(50, 567250, "CH33"),
                                           new ChannelListElement(51, 575250, "CH34"),
                                           new ChannelListElement(52, 583250, "CH35"),
                                           new ChannelListElement(53, 591250, "CH36"),
                                           new ChannelListElement(54, 599250, "CH37"),
                                           new ChannelListElement(55, 607250, "CH38"),
                                           new ChannelListElement(56, 615250, "CH39"),
                                           new ChannelListElement(57, 623250, "CH40"),
                                           new ChannelListElement(58, 631250, "CH41"),
                                           new ChannelListElement(59, 639250, "CH42"),
                                           new ChannelListElement(60, 647250, "CH43"),
                                           new ChannelListElement(61, 655250, "CH44"),
                                           new ChannelListElement(62, 663250, "CH45"),
                                           new ChannelListElement(63, 671250, "CH46"),
                                           new ChannelListElement(64, 679250, "CH47"),
                                           new ChannelListElement(65, 687250, "CH48"),
                                           new ChannelListElement(66, 695250, "CH49"),
                                           new ChannelListElement(67, 703250, "CH50"),
                                           new ChannelListElement(68, 711250, "CH51"),
                                           new ChannelListElement(69, 719250, "CH52"),
                                           new ChannelListElement(70, 727250, "CH53"),
                                           new ChannelListElement(71, 735250, "CH54"),
                                           new ChannelListElement(72, 743250, "CH55"),
                                           new ChannelListElement(73, 751250, "CH56"),
                                           new ChannelListElement(74, 759250, "CH57"),
                                           new ChannelListElement(75, 767250, "CH58"),
                                           new ChannelListElement(76, 775250, "CH59"),
                                           new ChannelListElement(77, 783250, "CH60"),
                                           new ChannelListElement(78, 791250, "CH61"),
                                           new ChannelListElement(79, 799250, "CH62"),
                                           new ChannelListElement(80, 807250, "CH63"),
                                           new ChannelListElement(81, 815250, "CH64"),
                                           new ChannelListElement(82, 823250, "CH65"),
                                           new ChannelListElement(83, 831250, "CH66"),
                                           new ChannelListElement(84, 839250, "CH67"),
                                           new ChannelListElement(85, 847250, "CH68"),
                                           new ChannelListElement(86, 855250, "CH69")
                                       };

        /// <summary>
        /// Mirrors PalI entry for entry, with the same names and numbers 1 to 86. Each value is
        /// 2750 higher, from 178000 for I04 to 858000 for CH69 in steps of 8000. The same formula
        /// works with a base of 178000: number 38 (CH21) is 178000 + 37 × 8000 = 474000. That
        /// equals CH21 in Dvbt_BG, DvbtDK, DvbtL and DvbtBGNewZealand, while each of those tables
        /// gives CH21 its own leading number.
        /// </summary>
        private List<ChannelListElement> DvbtI = new List<ChannelListElement>
                                        {
                                            new ChannelListElement(1, 178000, "I04"),
                                            new ChannelListElement(2, 186000, "I05"),
                                            new ChannelListElement(3, 194000, "I06"),
                                            new ChannelListElement(4, 202000, "I07"),
                                            new ChannelListElement(5, 210000, "I08"),
                                            new ChannelListElement(6, 218000, "I09"),
                                            new ChannelListElement(7, 226000, "I10"),
                                            new ChannelListElement(8, 234000, "I11"),
                                            new ChannelListElement(9, 242000, "I12"),
                                            new ChannelListElement(10, 250000, "I13"),
                                            new ChannelListElement(11, 258000, "I14"),
                                            new ChannelListElement(12, 266000, "I15"),
                                            new ChannelListElement(13, 274000, "I16"),
                                            new ChannelListElement(14, 282000, "I17"),
                                            new ChannelListElement(15, 290000, "I18"),
                                            new ChannelListElement(16, 298000, "I19"),
                                            new ChannelListElement(17, 306000, "S21"),
                                            new ChannelListElement(18, 314000, "S22"),
                                            new ChannelListElement(19, 322000, "S23"),
                                            new ChannelListElement(20, 330000, "S24"),
                                            new ChannelListElement(21, 338000, "S25"),
                                            new ChannelListElement(22, 346000, "S26"),
                                            new ChannelListElement(23, 354000, "S27"),
                                            new ChannelListElement(24, 362000, "S28"),
                                            new ChannelListElement(25, 370000, "S29"),
                                            new ChannelListElement(26, 378000, "S30"),
                                            new ChannelListElement(27, 386000, "S31"),
                                            new ChannelListElement(28, 394000, "S32"),
                                            new ChannelListElement(29, 402000, "S33"),
                                            new ChannelListElement(30, 410000, "S34"),
                                            new ChannelListElement(31, 418000, "S35"),
                                            new ChannelListElement(32, 426000, "S36"),
                                            new ChannelListElement(33, 434000, "S37"),
                                            new ChannelListElement(34, 442000, "S38"),
                                            new ChannelListElement(35, 450000, "S39"),
                                            new ChannelListElement(36, 458000, "S40"),
                                            new ChannelListElement(37, 466000, "S41"),
                                            new ChannelListElement(38, 474000, "CH21"),
                                            new ChannelListElement(39, 482000, "CH22"),
                                            new ChannelListElement(40, 490000, "CH23"),
                                            new ChannelListElement(41, 498000, "CH24"),
                                            new ChannelListElement(42, 506000, "CH25"),
                                            new ChannelListElement(43, 514000, "CH26"),
                                            new ChannelListElement(44, 522000, "CH27"),
                                            new ChannelListElement(45, 530000, "CH28"),
                                            new ChannelListElement(46, 538000, "CH29"),
                                            new ChannelListElement(47, 546000, "CH30"),
                                            new ChannelListElement(48, 554000, "CH31"),
                                            new ChannelListElement(49, 562000, "CH32"),
                                            new ChannelListElement(50, 570000, "CH33"),
                                            new ChannelListElement(51, 578000, "CH34"),
                                            new ChannelListElement(52, 586000, "CH35"),
                                            new ChannelListElement(53, 594000, "CH36"),
                                            new ChannelListElement(54, 602000, "CH37"),
                                            new ChannelListElement(55, 610000, "CH38"),
                                            new ChannelListElement(56, 618000, "CH39"),
                                            new ChannelListElement(57, 626000, "CH40"),
                                            new ChannelListElement(58, 634000, "CH41"),
                                            new ChannelListElement(59, 642000, "CH42"),
                                            new ChannelListElement(60, 650000, "CH43"),
                                            new ChannelListElement(61, 658000, "CH44"),
                                            new ChannelListElement(62, 666000, "CH45"),
                                            new ChannelListElement(63, 674000, "CH46"),
                                            new ChannelListElement(64, 682000, "CH47"),
                                            new ChannelListElement(65, 690000, "CH48"),
                                            new ChannelListElement(66, 698000, "CH49"),
                                            new ChannelListElement(67, 706000, "CH50"),
                                            new ChannelListElement(68, 714000, "CH51"),
                                            new ChannelListElement(69, 722000, "CH52"),
                                            new ChannelListElement(70, 730000, "CH53"),
                                            new ChannelListElement(71, 738000, "CH54"),
                                            new ChannelListElement(72, 746000, "CH55"),
                                            new ChannelListElement(73, 754000, "CH56"),
                                            new ChannelListElement(74, 762000, "CH57"),
                                            new ChannelListElement(75, 770000, "CH58"),
                                            new ChannelListElement(76, 778000, "CH59"),
                                            new ChannelListElement(77, 786000, "CH60"),
                                            new ChannelListElement(78, 794000, "CH61"),
                                            new ChannelListElement(79, 802000, "CH62"),
                                            new ChannelListElement(80, 810000, "CH63"),
                                            new ChannelListElement(81, 818000, "CH64"),
                                            new ChannelListElement(82, 826000, "CH65"),
                                            new ChannelListElement(83, 834000, "CH66"),
                                            new ChannelListElement(84, 842000, "CH67"),
                                            new ChannelListElement(85, 850000, "CH68"),
                                            new ChannelListElement(86, 858000, "CH69")
                                        };

        /// <summary>
        /// 97 entries numbered 3 to 99, all with "8". The low end is not evenly spaced. R03 to R05
        /// run 77250, 85250, 93250. Then comes an 18000 gap to SR01 at 111250, after which every
        /// step is 8000 through SR08, R06 to R21, S21 and CH21 to CH69 at 855250. Leading numbers
        /// keep rising by one across that gap, so no single formula turns a number into a
        /// frequency; read the entry's Frequency instead. Numbers 1 and 2 are not in the table, so
        /// no lookup under D/K returns them.
        /// </summary>
        private List<ChannelListElement> PalDK = new List<ChannelListElement>
                                        {
                                            new ChannelListElement(3, 77250, "R03"),
                                            new ChannelListElement(4, 85250, "R04"),
                                            new ChannelListElement(5, 93250, "R05"),
                                            new ChannelListElement(6, 111250, "SR01"),
                                            new ChannelListElement(7, 119250, "SR02"),
                                            new ChannelListElement(8, 127250, "SR03"),
                                            new ChannelListElement(9, 135250, "SR04"),
                                            new ChannelListElement(10, 143250, "SR05"),
                                            new ChannelListElement(11, 151250, "SR06"),
                                            new ChannelListElement(12, 159250, "SR07"),
                                            new ChannelListElement(13, 167250, "SR08"),
                                            new ChannelListElement(14, 175250, "R06"),
                                            new ChannelListElement(15, 183250, "R07"),
                                            new ChannelListElement(16, 191250, "R08"),
                                            new ChannelListElement(17, 199250, "R09"),
                                            new ChannelListElement(18, 207250, "R10"),
                                            new ChannelListElement(19, 215250, "R11"),
                                            new ChannelListElement(20, 223250, "R12"),
                                            new ChannelListElement(21, 231250, "R13"),
                                            new ChannelListElement(22, 239250, "R14"),
                                            new ChannelListElement(23, 247250, "R15"),
                                            new ChannelListElement(24, 255250, "R16"),
                                            new ChannelListElement(25, 263250, "R17"),
                                            new ChannelListElement(26, 271250, "R18"),
                                            new ChannelListElement(27, 279250, "R19"),
                                            new ChannelListElement(28, 287250, "R20"),
                                            new ChannelListElement(29, 295250, "R21"),
                                            new ChannelListElement(30, 303250, "S21"),
                                            new ChannelListElement(31, 311250, "S22"),
                                            new ChannelListElement(32, 319250, "S23"),
                                            new ChannelListElement(33, 327250, "S24"),
                                            new ChannelListElement(34, 335250, "S25"),
                                            new ChannelListElement(35, 343250, "S26"),
                                            new ChannelListElement(36, 351250, "S27"),
                                            new ChannelListElement(37, 359250, "S28"),
                                            new ChannelListElement(38, 367250, "S29"),
                                            new ChannelListElement(39, 375250, "S30"),
                                            new ChannelListElement(40, 383250, "S31"),
                                            new ChannelListElement(41, 391250, "S32"),
                                            new ChannelListElement(42, 399250, "S33"),
                                            new ChannelListElement(43, 407250, "S34"),
                                            new ChannelListElement(44, 415250, "S35"),
                                            new ChannelListElement(45, 423250, "S36"),
                                            new ChannelListElement(46, 431250, "S37"),
                                            new ChannelListElement(47, 439250, "S38"),
                                            new ChannelListElement(48, 447250, "S39"),
                                            new ChannelListElement(49, 455250, "S40"),
                                            new ChannelListElement(50, 463250, "S41"),
                                            new ChannelListElement(51, 471250, "CH21"),
                                            new ChannelListElement(52, 479250, "CH22"),
                                            new ChannelListElement(53, 487250, "CH23"),
                                            new ChannelListElement(54, 495250, "CH24"),
                                            new ChannelListElement(55, 503250, "CH25"),
                                            new ChannelListElement(56, 511250, "CH26"),
                                            new ChannelListElement(57, 519250, "CH27"),
                                            new ChannelListElement(58, 527250, "CH28"),
                                            new ChannelListElement(59, 535250, "CH29"),
                                            new ChannelListElement(60, 543250, "CH30"),
                                            new ChannelListElement(61, 551250, "CH31"),
                                            new ChannelListElement(62, 559250, "CH32"),
                                            new ChannelListElement(63, 567250, "CH33"),
                                            new ChannelListElement(64, 575250, "CH34"),
                                            new ChannelListElement(65, 583250, "CH35"),
                                            new ChannelListElement(66, 591250, "CH36"),
                                            new ChannelListElement(67, 599250, "CH37"),
                                            new ChannelListElement(68, 607250, "CH38"),
                                            new ChannelListElement(69, 615250, "CH39"),
                                            new ChannelListElement(70, 623250, "CH40"),
                                            new ChannelListElement(71, 631250, "CH41"),
                                            new ChannelListElement(72, 639250, "CH42"),
                                            new ChannelListElement(73, 647250, "CH43"),
                                            new ChannelListElement(74, 655250, "CH44"),
                                            new ChannelListElement(75, 663250, "CH45"),
                                            new ChannelListElement(76, 671250, "CH46"),
                                            new ChannelListElement(77, 679250, "CH47"),
                                            new ChannelListElement(78, 687250, "CH48"),
                                            new ChannelListElement(79, 695250, "CH49"),
                                            new ChannelListElement(80, 703250, "CH50"),
                                            new ChannelListElement(81, 711250, "CH51"),
                                            new ChannelListElement(82, 719250, "CH52"),
                                            new ChannelListElement(83, 727250, "CH53"),
                                            new ChannelListElement(84, 735250, "CH54"),
                                            new ChannelListElement(85, 743250, "CH55"),
                                            new ChannelListElement(86, 751250, "CH56"),
                                            new ChannelListElement(87, 759250, "CH57"),
                                            new ChannelListElement(88, 767250, "CH58"),
                                            new ChannelListElement(89, 775250, "CH59"),
                                            new ChannelListElement(90, 783250, "CH60"),
                                            new ChannelListElement(91, 791250, "CH61"),
                                            new ChannelListElement(92, 799250, "CH62"),
                                            new ChannelListElement(93, 807250, "CH63"),
                                            new ChannelListElement(94, 815250, "CH64"),
                                            new ChannelListElement(95, 823250, "CH65"),
                                            new ChannelListElement(96, 831250, "CH66"),
                                            new ChannelListElement(97, 839250, "CH67"),
                                            new ChannelListElement(98, 847250, "CH68"),
                                            new ChannelListElement(99, 855250, "CH69")
                                        };

        /// <summary>
        /// Same 97 names and numbers as PalDK, in the same order, with each value 2750 higher:
        /// 80000 for R03 up to 858000 for CH69. It keeps the matching 18000 gap between R05 at
        /// 96000 and SR01 at 114000. From S21 (306000) on, both names and values equal DvbtI's, but
        /// the leading numbers do not: S21 is 30 here and 17 in DvbtI. Position p still matches
        /// position p in PalDK, for example position 3 is SR01, number 6, in both.
        /// </summary>
        private List<ChannelListElement> DvbtDK = new List<ChannelListElement>
                                       {
                                           new ChannelListElement(3, 80000, "R03"),
                                           new ChannelListElement(4, 88000, "R04"),
                                           new ChannelListElement(5, 96000, "R05"),
                                           new ChannelListElement(6, 114000, "SR01"),
                                           new ChannelListElement(7, 122000, "SR02"),
                                           new ChannelListElement(8, 130000, "SR03"),
                                           new ChannelListElement(9, 138000, "SR04"),
                                           new ChannelListElement(10, 146000, "SR05"),
                                           new ChannelListElement(11, 154000, "SR06"),
                                           new ChannelListElement(12, 162000, "SR07"),
                                           new ChannelListElement(13, 170000, "SR08"),
                                           new ChannelListElement(14, 178000, "R06"),
                                           new ChannelListElement(15, 186000, "R07"),
                                           new ChannelListElement(16, 194000, "R08"),
                                           new ChannelListElement(17, 202000, "R09"),
                                           new ChannelListElement(18, 210000, "R10"),
                                           new ChannelListElement(19, 218000, "R11"),
                                           new ChannelListElement(20, 226000, "R12"),
                                           new ChannelListElement(21, 234000, "R13"),
                                           new ChannelListElement(22, 242000, "R14"),
                                           new ChannelListElement(23, 250000, "R15"),
                                           new ChannelListElement(24, 258000, "R16"),
                                           new ChannelListElement(25, 266000, "R17"),
                                           new ChannelListElement(26, 274000, "R18"),
                                           new ChannelListElement(27, 282000, "R19"),
                                           new ChannelListElement(28, 290000, "R20"),
                                           new ChannelListElement(29, 298000, "R21"),
                                           new ChannelListElement(30, 306000, "S21"),
                                           new ChannelListElement(31, 314000, "S22"),
                                           new ChannelListElement(32, 322000, "S23"),
                                           new ChannelListElement(33, 330000, "S24"),
                                           new ChannelListElement(34, 338000, "S25"),
                                           new ChannelListElement(35, 346000, "S26"),
                                           new ChannelListElement(36, 354000, "S27"),
                                           new ChannelListElement(37, 362000, "S28"),
                                           new ChannelListElement(38, 370000, "S29"),
                                           new ChannelListElement(39, 378000, "S30"),
                                           new ChannelListElement(40, 386000, "S31"),
                                           new ChannelListElement(41, 394000, "S32"),
                                           new ChannelListElement(42, 402000, "S33"),
                                           new ChannelListElement(43, 410000, "S34"),
                                           new ChannelListElement(44, 418000, "S35"),
                                           new ChannelListElement(45, 426000, "S36"),
                                           new ChannelListElement(46, 434000, "S37"),
                                           new ChannelListElement(47, 442000, "S38"),
                                           new ChannelListElement(48, 450000, "S39"),
                                           new ChannelListElement(49, 458000, "S40"),
                                           new ChannelListElement(50, 466000, "S41"),
                                           new ChannelListElement(51, 474000, "CH21"),
                                           new ChannelListElement(52, 482000, "CH22"),
                                           new ChannelListElement(53, 490000, "CH23"),
                                           new ChannelListElement(54, 498000, "CH24"),
                                           new ChannelListElement(55, 506000, "CH25"),
                                           new ChannelListElement(56, 514000, "CH26"),
                                           new ChannelListElement(57, 522000, "CH27"),
                                           new ChannelListElement(58, 530000, "CH28"),
                                           new ChannelListElement(59, 538000, "CH29"),
                                           new ChannelListElement(60, 546000, "CH30"),
                                           new ChannelListElement(61, 554000, "CH31"),
                                           new ChannelListElement(62, 562000, "CH32"),
                                           new ChannelListElement(63, 570000, "CH33"),
                                           new ChannelListElement(64, 578000, "CH34"),
                                           new ChannelListElement(65, 586000, "CH35"),
                                           new ChannelListElement(66, 594000, "CH36"),
                                           new ChannelListElement(67, 602000, "CH37"),
                                           new ChannelListElement(68, 610000, "CH38"),
                                           new ChannelListElement(69, 618000, "CH39"),
                                           new ChannelListElement(70, 626000, "CH40"),
                                           new ChannelListElement(71, 634000, "CH41"),
                                           new ChannelListElement(72, 642000, "CH42"),
                                           new ChannelListElement(73, 650000, "CH43"),
                                           new ChannelListElement(74, 658000, "CH44"),
                                           new ChannelListElement(75, 666000, "CH45"),
                                           new ChannelListElement(76, 674000, "CH46"),
                                           new ChannelListElement(77, 682000, "CH47"),
                                           new ChannelListElement(78, 690000, "CH48"),
                                           new ChannelListElement(79, 698000, "CH49"),
                                           new ChannelListElement(80, 706000, "CH50"),
                                           new ChannelListElement(81, 714000, "CH51"),
                                           new ChannelListElement(82, 722000, "CH52"),
                                           new ChannelListElement(83, 730000, "CH53"),
                                           new ChannelListElement(84, 738000, "CH54"),
                                           new ChannelListElement(85, 746000, "CH55"),
                                           new ChannelListElement(86, 754000, "CH56"),
                                           new ChannelListElement(87, 762000, "CH57"),
                                           new ChannelListElement(88, 770000, "CH58"),
                                           new ChannelListElement(89, 778000, "CH59"),
                                           new ChannelListElement(90, 786000, "CH60"),
                                           new ChannelListElement(91, 794000, "CH61"),
                                           new ChannelListElement(92, 802000, "CH62"),
                                           new ChannelListElement(93, 810000, "CH63"),
                                           new ChannelListElement(94, 818000, "CH64"),
                                           new ChannelListElement(95, 826000, "CH65"),
                                           new ChannelListElement(96, 834000, "CH66"),
                                           new ChannelListElement(97, 842000, "CH67"),
                                           new ChannelListElement(98, 850000, "CH68"),
                                           new ChannelListElement(99, 858000, "CH69")
                                       };

        /// <summary>
        /// 88 entries numbered 1 to 88, all with "8". PalL and DvbtL are the only tables with CH70
        /// to CH72, ending here at 879250. L05 to L19 are multiples of 1000, from 176000 to 288000
        /// in steps of 8000. S21 then jumps 15250 to 303250, and the rest step by 8000 with the
        /// same values PalBG, PalI and PalDK use. The L names stop at L19, so under system L,
        /// GetIndex returns 0 for "L20" even though DvbtL lists it.
        /// </summary>
        private List<ChannelListElement> PalL = new List<ChannelListElement>
                                       {
                                           new ChannelListElement(1, 176000, "L05"),
                                           new ChannelListElement(2, 184000, "L06"),
                                           new ChannelListElement(3, 192000, "L07"),
                                           new ChannelListElement(4, 200000, "L08"),
                                           new ChannelListElement(5, 208000, "L09"),
                                           new ChannelListElement(6, 216000, "L10"),
                                           new ChannelListElement(7, 224000, "L11"),
                                           new ChannelListElement(8, 232000, "L12"),
                                           new ChannelListElement(9, 240000, "L13"),
                                           new ChannelListElement(10, 248000, "L14"),
                                           new ChannelListElement(11, 256000, "L15"),
                                           new ChannelListElement(12, 264000, "L16"),
                                           new ChannelListElement(13, 272000, "L17"),
                                           new ChannelListElement(14, 280000, "L18"),
                                           new ChannelListElement(15, 288000, "L19"),
                                           new ChannelListElement(16, 303250, "S21"),
                                           new ChannelListElement(17, 311250, "S22"),
                                           new ChannelListElement(18, 319250, "S23"),
                                           new ChannelListElement(19, 327250, "S24"),
                                           new ChannelListElement(20, 335250, "S25"),
                                           new ChannelListElement(21, 343250, "S26"),
                                           new ChannelListElement(22, 351250, "S27"),
                                           new ChannelListElement(23, 359250, "S28"),
                                           new ChannelListElement(24, 367250, "S29"),
                                           new ChannelListElement(25, 375250, "S30"),
                                           new ChannelListElement(26, 383250, "S31"),
                                           new ChannelListElement(27, 391250, "S32"),
                                           new ChannelListElement(28, 399250, "S33"),
                                           new ChannelListElement(29, 407250, "S34"),
                                           new ChannelListElement(30, 415250, "S35"),
                                           new ChannelListElement(31, 423250, "S36"),
                                           new ChannelListElement(32, 431250, "S37"),
                                           new ChannelListElement(33, 439250, "S38"),
                                           new ChannelListElement(34, 447250, "S39"),
                                           new ChannelListElement(35, 455250, "S40"),
                                           new ChannelListElement(36, 463250, "S41"),
                                           new ChannelListElement(37, 471250, "CH21"),
                                           new ChannelListElement(38, 479250, "CH22"),
                                           new ChannelListElement(39, 487250, "CH23"),
                                           new ChannelListElement(40, 495250, "CH24"),
                                           new ChannelListElement(41, 503250, "CH25"),
                                           new ChannelListElement(42, 511250, "CH26"),
                                           new ChannelListElement(43, 519250, "CH27"),
                                           new ChannelListElement(44, 527250, "CH28"),
                                           new ChannelListElement(45, 535250, "CH29"),
                                           new ChannelListElement(46, 543250, "CH30"),
                                           new ChannelListElement(47, 551250, "CH31"),
                                           new ChannelListElement(48, 559250, "CH32"),
                                           new ChannelListElement(49, 567250, "CH33"),
                                           new ChannelListElement(50, 575250, "CH34"),
                                           new ChannelListElement(51, 583250, "CH35"),
                                           new ChannelListElement(52, 591250, "CH36"),
                                           new ChannelListElement(53, 599250, "CH37"),
                                           new ChannelListElement(54, 607250, "CH38"),
                                           new ChannelListElement(55, 615250, "CH39"),
                                           new ChannelListElement(56, 623250, "CH40"),
                                           new ChannelListElement(57, 631250, "CH41"),
                                           new ChannelListElement(58, 639250, "CH42"),
                                           new ChannelListElement(59, 647250, "CH43"),
                                           new ChannelListElement(60, 655250, "CH44"),
                                           new ChannelListElement(61, 663250, "CH45"),
                                           new ChannelListElement(62, 671250, "CH46"),
                                           new ChannelListElement(63, 679250, "CH47"),
                                           new ChannelListElement(64, 687250, "CH48"),
                                           new ChannelListElement(65, 695250, "CH49"),
                                           new ChannelListElement(66, 703250, "CH50"),
                                           new ChannelListElement(67, 711250, "CH51"),
                                           new ChannelListElement(68, 719250, "CH52"),
                                           new ChannelListElement(69, 727250, "CH53"),
                                           new ChannelListElement(70, 735250, "CH54"),
                                           new ChannelListElement(71, 743250, "CH55"),
                                           new ChannelListElement(72, 751250, "CH56"),
                                           new ChannelListElement(73, 759250, "CH57"),
                                           new ChannelListElement(74, 767250, "CH58"),
                                           new ChannelListElement(75, 775250, "CH59"),
                                           new ChannelListElement(76, 783250, "CH60"),
                                           new ChannelListElement(77, 791250, "CH61"),
                                           new ChannelListElement(78, 799250, "CH62"),
                                           new ChannelListElement(79, 807250, "CH63"),
                                           new ChannelListElement(80, 815250, "CH64"),
                                           new ChannelListElement(81, 823250, "CH65"),
                                           new ChannelListElement(82, 831250, "CH66"),
                                           new ChannelListElement(83, 839250, "CH67"),
                                           new ChannelListElement(84, 847250, "CH68"),
                                           new ChannelListElement(85, 855250, "CH69"),
                                           new ChannelListElement(86, 863250, "CH70"),
                                           new ChannelListElement(87, 871250, "CH71"),
                                           new ChannelListElement(88, 879250, "CH72")
                                       };

        /// <summary>
        /// 89 entries, one more than PalL, because it holds sixteen L names, L05 to L20, numbered 1
        /// to 16, from 178750 to 298750. S21 is therefore number 17 here but 16 in PalL, and every
        /// later name is likewise one higher, up to CH72 at 89 against 88. Its L values are PalL's
        /// plus 2750 (176000 becomes 178750). From S21 on, values match the other DVBT-named tables
        /// (306000, 314000 and so on), ending at 882000 for CH72. Pairing the two L tables by
        /// number or by position reaches different names after L19.
        /// </summary>
        private List<ChannelListElement> DvbtL = new List<ChannelListElement>
                                        {
                                            new ChannelListElement(1, 178750, "L05"),
                                            new ChannelListElement(2, 186750, "L06"),
                                            new ChannelListElement(3, 194750, "L07"),
                                            new ChannelListElement(4, 202750, "L08"),
                                            new ChannelListElement(5, 210750, "L09"),
                                            new ChannelListElement(6, 218750, "L10"),
                                            new ChannelListElement(7, 226750, "L11"),
                                            new ChannelListElement(8, 234750, "L12"),
                                            new ChannelListElement(9, 242750, "L13"),
                                            new ChannelListElement(10, 250750, "L14"),
                                            new ChannelListElement(11, 258750, "L15"),
                                            new ChannelListElement(12, 266750, "L16"),
                                            new ChannelListElement(13, 274750, "L17"),
                                            new ChannelListElement(14, 282750, "L18"),
                                            new ChannelListElement(15, 290750, "L19"),
                                            new ChannelListElement(16, 298750, "L20"),
                                            new ChannelListElement(17, 306000, "S21"),
                                            new ChannelListElement(18, 314000, "S22"),
                                            new ChannelListElement(19, 322000, "S23"),
                                            new ChannelListElement(20, 330000, "S24"),
                                            new ChannelListElement(21, 338000, "S25"),
                                            new ChannelListElement(22, 346000, "S26"),
                                            new ChannelListElement(23, 354000, "S27"),
                                            new ChannelListElement(24, 362000, "S28"),
                                            new ChannelListElement(25, 370000, "S29"),
                                            new ChannelListElement(26, 378000, "S30"),
                                            new ChannelListElement(27, 386000, "S31"),
                                            new ChannelListElement(28, 394000, "S32"),
                                            new ChannelListElement(29, 402000, "S33"),
                                            new ChannelListElement(30, 410000, "S34"),
                                            new ChannelListElement(31, 418000, "S35"),
                                            new ChannelListElement(32, 426000, "S36"),
                                            new ChannelListElement(33, 434000, "S37"),
                                            new ChannelListElement(34, 442000, "S38"),
                                            new ChannelListElement(35, 450000, "S39"),
                                            new ChannelListElement(36, 458000, "S40"),
                                            new ChannelListElement(37, 466000, "S41"),
                                            new ChannelListElement(38, 474000, "CH21"),
                                            new ChannelListElement(39, 482000, "CH22"),
                                            new ChannelListElement(40, 490000, "CH23"),
                                            new ChannelListElement(41, 498000, "CH24"),
                                            new ChannelListElement(42, 506000, "CH25"),
                                            new ChannelListElement(43, 514000, "CH26"),
                                            new ChannelListElement(44, 522000, "CH27"),
                                            new ChannelListElement(45, 530000, "CH28"),
                                            new ChannelListElement(46, 538000, "CH29"),
                                            new ChannelListElement(47, 546000, "CH30"),
                                            new ChannelListElement(48, 554000, "CH31"),
                                            new ChannelListElement(49, 562000, "CH32"),
                                            new ChannelListElement(50, 570000, "CH33"),
                                            new ChannelListElement(51, 578000, "CH34"),
                                            new ChannelListElement(52, 586000, "CH35"),
                                            new ChannelListElement(53, 594000, "CH36"),
                                            new ChannelListElement(54, 602000, "CH37"),
                                            new ChannelListElement(55, 610000, "CH38"),
                                            new ChannelListElement(56, 618000, "CH39"),
                                            new ChannelListElement(57, 626000, "CH40"),
                                            new ChannelListElement(58, 634000, "CH41"),
                                            new ChannelListElement(59, 642000, "CH42"),
                                            new ChannelListElement(60, 650000, "CH43"),
                                            new ChannelListElement(61, 658000, "CH44"),
                                            new ChannelListElement(62, 666000, "CH45"),
                                            new ChannelListElement(63, 674000, "CH46"),
                                            new ChannelListElement(64, 682000, "CH47"),
                                            new ChannelListElement(65, 690000, "CH48"),
                                            new ChannelListElement(66, 698000, "CH49"),
                                            new ChannelListElement(67, 706000, "CH50"),
                                            new ChannelListElement(68, 714000, "CH51"),
                                            new ChannelListElement(69, 722000, "CH52"),
                                            new ChannelListElement(70, 730000, "CH53"),
                                            new ChannelListElement(71, 738000, "CH54"),
                                            new ChannelListElement(72, 746000, "CH55"),
                                            new ChannelListElement(73, 754000, "CH56"),
                                            new ChannelListElement(74, 762000, "CH57"),
                                            new ChannelListElement(75, 770000, "CH58"),
                                            new ChannelListElement(76, 778000, "CH59"),
                                            new ChannelListElement(77, 786000, "CH60"),
                                            new ChannelListElement(78, 794000, "CH61"),
                                            new ChannelListElement(79, 802000, "CH62"),
                                            new ChannelListElement(80, 810000, "CH63"),
                                            new ChannelListElement(81, 818000, "CH64"),
                                            new ChannelListElement(82, 826000, "CH65"),
                                            new ChannelListElement(83, 834000, "CH66"),
                                            new ChannelListElement(84, 842000, "CH67"),
                                            new ChannelListElement(85, 850000, "CH68"),
                                            new ChannelListElement(86, 858000, "CH69"),
                                            new ChannelListElement(87, 866000, "CH70"),
                                            new ChannelListElement(88, 874000, "CH71"),
                                            new ChannelListElement(89, 882000, "CH72")
                                        };

        /// <summary>
        /// Every entry is built with "7", which is why _8MHzIndex is -1 for this system. The
        /// leading numbers run from 9 to 115. Frequencies rise by 7000 throughout, for example
        /// 303250, 310250, 317250, except for the 9000 jump from SA20 at 294250 to SA21 at 303250.
        /// A-9A is its own entry at 203250, between A-09 and A-10, so the leading numbers after it
        /// do not follow the A- digits. Names here use the SA, CA and A- forms, so a lookup of
        /// "S21" or "CH21" under this system finds nothing.
        /// </summary>
        private List<ChannelListElement> PalBAustralian = new List<ChannelListElement> {
     new ChannelListElement( 9, 112250, "SA02", "7"),
     new ChannelListElement( 10, 119250, "SA03", "7"),
     new ChannelListElement( 11, 126250, "SA04", "7"),
     new ChannelListElement( 12, 133250, "SA05", "7"),
     new ChannelListElement( 13, 140250, "SA06", "7"),
     new ChannelListElement( 14, 147250, "SA07", "7"),
     new ChannelListElement( 15, 154250, "SA08", "7"),
     new ChannelListElement( 16, 161250, "SA09", "7"),
     new ChannelListElement( 17, 168250, "SA10", "7"),
     new ChannelListElement( 18, 175250, "A-06", "7"),
     new ChannelListElement( 19, 182250, "A-07", "7"),
     new ChannelListElement( 20, 189250, "A-08", "7"),
     new ChannelListElement( 21, 196250, "A-09", "7"),
     new ChannelListElement( 22, 203250, "A-9A", "7"),
     new ChannelListElement( 23, 210250, "A-10", "7"),
     new ChannelListElement( 24, 217250, "A-11", "7"),
     new ChannelListElement( 25, 224250, "A-12", "7"),
     new ChannelListElement( 26, 231250, "SA11", "7"),
     new ChannelListElement( 27, 238250, "SA12", "7"),
     new ChannelListElement( 28, 245250, "SA13", "7"),
     new ChannelListElement( 29, 252250, "SA14", "7"),
     new ChannelListElement( 30, 259250, "SA15", "7"),
     new ChannelListElement( 31, 266250, "SA16", "7"),
     new ChannelListElement( 32, 273250, "SA17", "7"),
     new ChannelListElement( 33, 280250, "SA18", "7"),
     new ChannelListElement( 34, 287250, "SA19", "7"),
     new ChannelListElement( 35, 294250, "SA20", "7"),
     new ChannelListElement( 36, 303250, "SA21", "7"),
     new ChannelListElement( 37, 310250, "SA22", "7"),
     new ChannelListElement( 38, 317250, "SA23", "7"),
     new ChannelListElement( 39, 324250, "SA24", "7"),
     new ChannelListElement( 40, 331250, "SA25", "7"),
     new ChannelListElement( 41, 338250, "SA26", "7"),
     new ChannelListElement( 42, 345250, "SA27", "7"),
     new ChannelListElement( 43, 352250, "SA28", "7"),
     new ChannelListElement( 44, 359250, "SA29", "7"),
     new ChannelListElement( 45, 366250, "SA30", "7"),
     new ChannelListElement( 46, 373250, "SA31", "7"),
     new ChannelListElement( 47, 380250, "SA32", "7"),
     new ChannelListElement( 48, 387250, "SA33", "7"),
     new ChannelListElement( 49, 394250, "SA34", "7"),
     new ChannelListElement( 50, 401250, "SA35", "7"),
     new ChannelListElement( 51, 408250, "SA36", "7"),
     new ChannelListElement( 52, 415250, "SA37", "7"),
     new ChannelListElement( 53, 422250, "SA38", "7"),
     new ChannelListElement( 54, 429250, "SA39", "7"),
     new ChannelListElement( 55, 436250, "SA40", "7"),
     new ChannelListElement( 56, 443250, "SA41", "7"),
     new ChannelListElement( 57, 450250, "SA42", "7"),
     new ChannelListElement( 58, 457250, "SA43", "7"),
     new ChannelListElement( 59, 464250, "SA44", "7"),
     new ChannelListElement( 60, 471250, "CA20", "7"),
     new ChannelListElement( 61, 478250, "CA21", "7"),
     new ChannelListElement( 62, 485250, "CA22", "7"),
     new ChannelListElement( 63, 492250, "CA23", "7"),
     new ChannelListElement( 64, 499250, "CA24", "7"),
     new ChannelListElement( 65, 506250, "CA25", "7"),
     new ChannelListElement( 66, 513250, "CA26", "7"),
     new ChannelListElement( 67, 520250, "CA27", "7"),
     new ChannelListElement( 68, 527250, "CA28", "7"),
     new ChannelListElement( 69, 534250, "CA29", "7"),
     new ChannelListElement( 70, 541250, "CA30", "7"),
     new ChannelListElement( 71, 548250, "CA31", "7"),
     new ChannelListElement( 72, 555250, "CA32", "7"),
     new ChannelListElement( 73, 562250, "CA33", "7"),
     new ChannelListElement( 74, 569250, "CA34", "7"),
     new ChannelListElement( 75, 576250, "CA35", "7"),
     new ChannelListElement( 76, 583250, "CA36", "7"),
     new ChannelListElement( 77, 590250, "CA37", "7"),
     new ChannelListElement( 78, 597250, "CA38", "7"),
     new ChannelListElement( 79, 604250, "CA39", "7"),
     new ChannelListElement( 80, 611250, "CA40", "7"),
     new ChannelListElement( 81, 618250, "CA41", "7"),
     new ChannelListElement( 82, 625250, "CA42", "7"),
     new ChannelListElement( 83, 632250, "CA43", "7"),
     new ChannelListElement( 84, 639250, "CA44", "7"),
     new ChannelListElement( 85, 646250, "CA45", "7"),
     new ChannelListElement( 86, 653250, "CA46", "7"),
     new ChannelListElement( 87, 660250, "CA47", "7"),
     new ChannelListElement( 88, 667250, "CA48", "7"),
     new ChannelListElement( 89, 674250, "CA49", "7"),
     new ChannelListElement( 90, 681250, "CA50", "7"),
     new ChannelListElement( 91, 688250, "CA51", "7"),
     new ChannelListElement( 92, 695250, "CA52", "7"),
     new ChannelListElement( 93, 702250, "CA53", "7"),
     new ChannelListElement( 94, 709250, "CA54", "7"),
     new ChannelListElement( 95, 716250, "CA55", "7"),
     new ChannelListElement( 96, 723250, "CA56", "7"),
     new ChannelListElement( 97, 730250, "CA57", "7"),
     new ChannelListElement( 98, 737250, "CA58", "7"),
     new ChannelListElement( 99, 744250, "CA59", "7"),
     new ChannelListElement( 100, 751250, "CA60", "7"),
     new ChannelListElement( 101, 758250, "CA61", "7"),
     new ChannelListElement( 102, 765250, "CA62", "7"),
     new ChannelListElement( 103, 772250, "CA63", "7"),
     new ChannelListElement( 104, 779250, "CA64", "7"),
     new ChannelListElement( 105, 786250, "CA65", "7"),
     new ChannelListElement( 106, 793250, "CA66", "7"),
     new ChannelListElement( 107, 800250, "CA67", "7"),
     new ChannelListElement( 108, 807250, "CA68", "7"),
     new ChannelListElement( 109, 814250, "CA69", "7"),
     new ChannelListElement( 110, 821250, "CA70", "7"),
     new ChannelListElement( 111, 828250, "CA71", "7"),
     new ChannelListElement( 112, 835250, "CA72", "7"),
     new ChannelListElement( 113, 842250, "CA73", "7"),
     new ChannelListElement( 114, 849250, "CA74", "7"),
     new ChannelListElement( 115, 856250, "CA75", "7")
        };

        /// <summary>
        /// Has the same 107 names, numbers 9 to 115 and "7" spacing as PalBAustralian, in the same
        /// order, with each value 2250 higher: 114500 for SA02 up to 858500 for CA75. The 9000 step
        /// after SA20 carries over, from 296500 to 305500. Unlike Dvbt_BG, the values here never
        /// switch to an 8000 step; they keep rising by 7000 to the end. A-9A keeps number 22 and
        /// the value 205500, between A-09 at 198500 and A-10 at 212500.
        /// </summary>
        private List<ChannelListElement> DvbtBAustralian = new List<ChannelListElement> {
     new ChannelListElement( 9, 114500, "SA02", "7"),
     new ChannelListElement( 10, 121500, "SA03", "7"),
     new ChannelListElement( 11, 128500, "SA04", "7"),
     new ChannelListElement( 12, 135500, "SA05", "7"),
     new ChannelListElement( 13, 142500, "SA06", "7"),
     new ChannelListElement( 14, 149500, "SA07", "7"),
     new ChannelListElement( 15, 156500, "SA08", "7"),
     new ChannelListElement( 16, 163500, "SA09", "7"),
     new ChannelListElement( 17, 170500, "SA10", "7"),
     new ChannelListElement( 18, 177500, "A-06", "7"),
     new ChannelListElement( 19, 184500, "A-07", "7"),
     new ChannelListElement( 20, 191500, "A-08", "7"),
     new ChannelListElement( 21, 198500, "A-09", "7"),
     new ChannelListElement( 22, 205500, "A-9A", "7"),
     new ChannelListElement( 23, 212500, "A-10", "7"),
     new ChannelListElement( 24, 219500, "A-11", "7"),
     new ChannelListElement( 25, 226500, "A-12", "7"),
     new ChannelListElement( 26, 233500, "SA11", "7"),
     new ChannelListElement( 27, 240500, "SA12", "7"),
     new ChannelListElement( 28, 247500, "SA13", "7"),
     new ChannelListElement( 29, 254500, "SA14", "7"),
     new ChannelListElement( 30, 261500, "SA15", "7"),
     new ChannelListElement( 31, 268500, "SA16", "7"),
     new ChannelListElement( 32, 275500, "SA17", "7"),
     new ChannelListElement( 33, 282500, "SA18", "7"),
     new ChannelListElement( 34, 289500, "SA19", "7"),
     new ChannelListElement( 35, 296500, "SA20", "7"),
     new ChannelListElement( 36, 305500, "SA21", "7"),
     new ChannelListElement( 37, 312500, "SA22", "7"),
     new ChannelListElement( 38, 319500, "SA23", "7"),
     new ChannelListElement( 39, 326500, "SA24", "7"),
     new ChannelListElement( 40, 333500, "SA25", "7"),
     new ChannelListElement( 41, 340500, "SA26", "7"),
     new ChannelListElement( 42, 347500, "SA27", "7"),
     new ChannelListElement( 43, 354500, "SA28", "7"),
     new ChannelListElement( 44, 361500, "SA29", "7"),
     new ChannelListElement( 45, 368500, "SA30", "7"),
     new ChannelListElement( 46, 375500, "SA31", "7"),
     new ChannelListElement( 47, 382500, "SA32", "7"),
     new ChannelListElement( 48, 389500, "SA33", "7"),
     new ChannelListElement( 49, 396500, "SA34", "7"),
     new ChannelListElement( 50, 403500, "SA35", "7"),
     new ChannelListElement( 51, 410500, "SA36", "7"),
     new ChannelListElement( 52, 417500, "SA37", "7"),
     new ChannelListElement( 53, 424500, "SA38", "7"),
     new ChannelListElement( 54, 431500, "SA39", "7"),
     new ChannelListElement( 55, 438500, "SA40", "7"),
     new ChannelListElement( 56, 445500, "SA41", "7"),
     new ChannelListElement( 57, 452500, "SA42", "7"),
     new ChannelListElement( 58, 459500, "SA43", "7"),
     new ChannelListElement( 59, 466500, "SA44", "7"),
     new ChannelListElement( 60, 473500, "CA20", "7"),
     new ChannelListElement( 61, 480500, "CA21", "7"),
     new ChannelListElement( 62, 487500, "CA22", "7"),
     new ChannelListElement( 63, 494500, "CA23", "7"),
     new ChannelListElement( 64, 501500, "CA24", "7"),
     new ChannelListElement( 65, 508500, "CA25", "7"),
     new ChannelListElement( 66, 515500, "CA26", "7"),
     new ChannelListElement( 67, 522500, "CA27", "7"),
     new ChannelListElement( 68, 529500, "CA28", "7"),
     new ChannelListElement( 69, 536500, "CA29", "7"),
     new ChannelListElement( 70, 543500, "CA30", "7"),
     new ChannelListElement( 71, 550500, "CA31", "7"),
     new ChannelListElement( 72, 557500, "CA32", "7"),
     new ChannelListElement( 73, 564500, "CA33", "7"),
     new ChannelListElement( 74, 571500, "CA34", "7"),
     new ChannelListElement( 75, 578500, "CA35", "7"),
     new ChannelListElement( 76, 585500, "CA36", "7"),
     new ChannelListElement( 77, 592500, "CA37", "7"),
     new ChannelListElement( 78, 599500, "CA38", "7"),
     new ChannelListElement( 79, 606500, "CA39", "7"),
     new ChannelListElement( 80, 613500, "CA40", "7"),
     new ChannelListElement( 81, 620500, "CA41", "7"),
     new ChannelListElement( 82, 627500, "CA42", "7"),
     new ChannelListElement( 83, 634500, "CA43", "7"),
     new ChannelListElement( 84, 641500, "CA44", "7"),
     new ChannelListElement( 85, 648500, "CA45", "7"),
     new ChannelListElement( 86, 655500, "CA46", "7"),
     new ChannelListElement( 87, 662500, "CA47", "7"),
     new ChannelListElement( 88, 669500, "CA48", "7"),
     new ChannelListElement( 89, 676500, "CA49", "7"),
     new ChannelListElement( 90, 683500, "CA50", "7"),
     new ChannelListElement( 91, 690500, "CA51", "7"),
     new ChannelListElement( 92, 697500, "CA52", "7"),
     new ChannelListElement( 93, 704500, "CA53", "7"),
     new ChannelListElement( 94, 711500, "CA54", "7"),
     new ChannelListElement( 95, 718500, "CA55", "7"),
     new ChannelListElement( 96, 725500, "CA56", "7"),
     new ChannelListElement( 97, 732500, "CA57", "7"),
     new ChannelListElement( 98, 739500, "CA58", "7"),
     new ChannelListElement( 99, 746500, "CA59", "7"),
     new ChannelListElement( 100, 753500, "CA60", "7"),
     new ChannelListElement( 101, 760500, "CA61", "7"),
     new ChannelListElement( 102, 767500, "CA62", "7"),
     new ChannelListElement( 103, 774500, "CA63", "7"),
     new ChannelListElement( 104, 781500, "CA64", "7"),
     new ChannelListElement( 105, 788500, "CA65", "7"),
     new ChannelListElement( 106, 795500, "CA66", "7"),
     new ChannelListElement( 107, 802500, "CA67", "7"),
     new ChannelListElement( 108, 809500, "CA68", "7"),
     new ChannelListElement( 109, 816500, "CA69", "7"),
     new ChannelListElement( 110, 823500, "CA70", "7"),
     new ChannelListElement( 111, 830500, "CA71", "7"),
     new ChannelListElement( 112, 837500, "CA72", "7"),
     new ChannelListElement( 113, 844500, "CA73", "7"),
     new ChannelListElement( 114, 851500, "CA74", "7"),
     new ChannelListElement( 115, 858500, "CA75", "7")
        };

        /// <summary>
        /// Holds only CH21 to CH69, with leading numbers 12 to 60. The frequencies match PalBG's CH
        /// entries, but PalBG numbers those 53 to 101. A lookup of any S, E or other non-CH name
        /// returns 0 under this system. None of the entries is built with "7", and 12, the first
        /// leading number, is this system's _8MHzIndex.
        /// </summary>
        private List<ChannelListElement> PalBGNewZealand = new List<ChannelListElement>
                                       {
                                           new ChannelListElement(12, 471250, "CH21"),
                                           new ChannelListElement(13, 479250, "CH22"),
                                           new ChannelListElement(14, 487250, "CH23"),
                                           new ChannelListElement(15, 495250, "CH24"),
                                           new ChannelListElement(16, 503250, "CH25"),
                                           new ChannelListElement(17, 511250, "CH26"),
                                           new ChannelListElement(18, 519250, "CH27"),
                                           new ChannelListElement(19, 527250, "CH28"),
                                           new ChannelListElement(20, 535250, "CH29"),
                                           new ChannelListElement(21, 543250, "CH30"),
                                           new ChannelListElement(22, 551250, "CH31"),
                                           new ChannelListElement(23, 559250, "CH32"),
                                           new ChannelListElement(24, 567250, "CH33"),
                                           new ChannelListElement(25, 575250, "CH34"),
                                           new ChannelListElement(26, 583250, "CH35"),
                                           new ChannelListElement(27, 591250, "CH36"),
                                           new ChannelListElement(28, 599250, "CH37"),
                                           new ChannelListElement(29, 607250, "CH38"),
                                           new ChannelListElement(30, 615250, "CH39"),
                                           new ChannelListElement(31, 623250, "CH40"),
                                           new ChannelListElement(32, 631250, "CH41"),
                                           new ChannelListElement(33, 639250, "CH42"),
                                           new ChannelListElement(34, 647250, "CH43"),
                                           new ChannelListElement(35, 655250, "CH44"),
                                           new ChannelListElement(36, 663250, "CH45"),
                                           new ChannelListElement(37, 671250, "CH46"),
                                           new ChannelListElement(38, 679250, "CH47"),
                                           new ChannelListElement(39, 687250, "CH48"),
                                           new ChannelListElement(40, 695250, "CH49"),
                                           new ChannelListElement(41, 703250, "CH50"),
                                           new ChannelListElement(42, 711250, "CH51"),
                                           new ChannelListElement(43, 719250, "CH52"),
                                           new ChannelListElement(44, 727250, "CH53"),
                                           new ChannelListElement(45, 735250, "CH54"),
                                           new ChannelListElement(46, 743250, "CH55"),
                                           new ChannelListElement(47, 751250, "CH56"),
                                           new ChannelListElement(48, 759250, "CH57"),
                                           new ChannelListElement(49, 767250, "CH58"),
                                           new ChannelListElement(50, 775250, "CH59"),
                                           new ChannelListElement(51, 783250, "CH60"),
                                           new ChannelListElement(52, 791250, "CH61"),
                                           new ChannelListElement(53, 799250, "CH62"),
                                           new ChannelListElement(54, 807250, "CH63"),
                                           new ChannelListElement(55, 815250, "CH64"),
                                           new ChannelListElement(56, 823250, "CH65"),
                                           new ChannelListElement(57, 831250, "CH66"),
                                           new ChannelListElement(58, 839250, "CH67"),
                                           new ChannelListElement(59, 847250, "CH68"),
                                           new ChannelListElement(60, 855250, "CH69")
                                       };
        
        /// <summary>
        /// Holds CH21 to CH69 only, numbered 12 to 60 like PalBGNewZealand, with all spacing "8".
        /// Each value is 2750 above the PAL-named one, so 471250 becomes 474000. The values equal
        /// the CH entries of Dvbt_BG, which numbers the same names 53 to 101. The two tables
        /// therefore agree on ChannelString and Frequency, while ChannelNumber differs by 41 for
        /// every name.
        /// </summary>
        private List<ChannelListElement> DvbtBGNewZealand = new List<ChannelListElement>
                                       {
                                           new ChannelListElement(12, 474000, "CH21"),
                                           new ChannelListElement(13, 482000, "CH22"),
                                           new ChannelListElement(14, 490000, "CH23"),
                                           new ChannelListElement(15, 498000, "CH24"),
                                           new ChannelListElement(16, 506000, "CH25"),
                                           new ChannelListElement(17, 514000, "CH26"),
                                           new ChannelListElement(18, 522000, "CH27"),
                                           new ChannelListElement(19, 530000, "CH28"),
                                           new ChannelListElement(20, 538000, "CH29"),
                                           new ChannelListElement(21, 546000, "CH30"),
                                           new ChannelListElement(22, 554000, "CH31"),
                                           new ChannelListElement(23, 562000, "CH32"),
                                           new ChannelListElement(24, 570000, "CH33"),
                                           new ChannelListElement(25, 578000, "CH34"),
                                           new ChannelListElement(26, 586000, "CH35"),
                                           new ChannelListElement(27, 594000, "CH36"),
                                           new ChannelListElement(28, 602000, "CH37"),
                                           new ChannelListElement(29, 610000, "CH38"),
                                           new ChannelListElement(30, 618000, "CH39"),
                                           new ChannelListElement(31, 626000, "CH40"),
                                           new ChannelListElement(32, 634000, "CH41"),
                                           new ChannelListElement(33, 642000, "CH42"),
                                           new ChannelListElement(34, 650000, "CH43"),
                                           new ChannelListElement(35, 658000, "CH44"),
                                           new ChannelListElement(36, 666000, "CH45"),
                                           new ChannelListElement(37, 674000, "CH46"),
                                           new ChannelListElement(38, 682000, "CH47"),
                                           new ChannelListElement(39, 690000, "CH48"),
                                           new ChannelListElement(40, 698000, "CH49"),
                                           new ChannelListElement(41, 706000, "CH50"),
                                           new ChannelListElement(42, 714000, "CH51"),
                                           new ChannelListElement(43, 722000, "CH52"),
                                           new ChannelListElement(44, 730000, "CH53"),
                                           new ChannelListElement(45, 738000, "CH54"),
                                           new ChannelListElement(46, 746000, "CH55"),
                                           new ChannelListElement(47, 754000, "CH56"),
                                           new ChannelListElement(48, 762000, "CH57"),
                                           new ChannelListElement(49, 770000, "CH58"),
                                           new ChannelListElement(50, 778000, "CH59"),
                                           new ChannelListElement(51, 786000, "CH60"),
                                           new ChannelListElement(52, 794000, "CH61"),
                                           new ChannelListElement(53, 802000, "CH62"),
                                           new ChannelListElement(54, 810000, "CH63"),
                                           new ChannelListElement(55, 818000, "CH64"),
                                           new ChannelListElement(56, 826000, "CH65"),
                                           new ChannelListElement(57, 834000, "CH66"),
                                           new ChannelListElement(58, 842000, "CH67"),
                                           new ChannelListElement(59, 850000, "CH68"),
                                           new ChannelListElement(60, 858000, "CH69")
                                       };

        /// <summary>
        /// Selects the analogue/digital table pair and _8MHzIndex by comparing the upper-cased
        /// system name against fixed names. Matching ignores case only. Leading or trailing spaces,
        /// or any other spelling, match nothing. In that case both current lists stay null and
        /// _8MHzIndex keeps its initial 1, so CurrentPAL and CurrentDVBT return null and GetIndex
        /// throws. A null system throws at the first ToUpper call. Field initializers run before
        /// this body, so the table properties already return filled lists here.
        /// </summary>
        public ChannelList(string system)
        {
                    // Resets the counter before any system test, so NextChannel starts from 1 even
                    // when the name matches nothing and the constructor falls through every
                    // branch.
                    _nextChannel = 1;
            // Upper-cases the argument with invariant rules and compares the whole result
            // ordinally with "B/G", so "b/g" and "B/g" both land here. The upper-casing is
            // repeated in each later test rather than stored once, so an unmatched name is
            // converted six times before the constructor ends.
            if (system.ToUpperInvariant()== "B/G")
            {
                // Assigns references, not copies. After this branch, CurrentPAL and PALBG return
                // the same list object, and CurrentDVBT and DVBTBG do as well, so an edit to an
                // entry through one is seen through the other.
                _currentSystemPAL = PALBG;
                _currentSystemDVBT = DVBTBG;
                // 32 is the ChannelNumber of S21 in PalBG, the first entry built without "7". The
                // entries numbered 4 to 31 before it all carry "7".
                _8MHzIndex = 32;
                // Returning here skips the remaining name tests. Every branch ends this way except
                // the last, which needs no return because nothing follows it.
                return;
            }
            // ToUpperInvariant ignores the current culture, so a lower-case "i" becomes "I" and
            // matches, even on machines where culture-aware upper-casing would turn it into a
            // dotted capital I.
            if (system.ToUpperInvariant() == "I")
            {
                _currentSystemPAL = PALI;
                _currentSystemDVBT = DVBTI;
                // 1 is the first leading number of PalI, and every entry there carries "8".
                _8MHzIndex = 1;
                return;
            }
            // The slash is part of the name. "d/k" matches after upper-casing, while "DK" or "D-K"
            // go on to the remaining tests and, matching none, leave both lists null.
            if (system.ToUpperInvariant() == "D/K")
            {
                // PalDK and DvbtDK each have 97 entries numbered 3 to 99 in the same order, so the
                // two lists pair by position as well as by name.
                _currentSystemPAL = PALDK;
                _currentSystemDVBT = DVBTDK;
                // 1 lies below PalDK's first leading number, 3, and every PalDK entry carries "8".
                _8MHzIndex = 1;
                return;
            }
            // A one-letter match: "l" passes after upper-casing, but longer strings that merely
            // contain L, such as "PAL L", do not, because the whole string is compared.
            if (system.ToUpperInvariant() == "L")
            {
                // This pair does not line up: PalL has 88 entries and DvbtL has 89. From S21 on, a
                // name's number in DvbtL is one higher than in PalL, and GetIndex reads PalL.
                _currentSystemPAL = PALL;
                _currentSystemDVBT = DVBTL;
                // 1 is the first leading number of PalL, and every entry there carries "8".
                _8MHzIndex = 1;
                return;
            }
            // After upper-casing, the name must be exactly "AUSTRALIAN B" with one inner space.
            // "Australian b" matches, while "AUSTRALIA B" and "Australian B/G" do not.
            if (system.ToUpperInvariant() == "AUSTRALIAN B")
            {
                // Both Australian tables use SA, A- and CA names, so under this system GetIndex
                // finds none of the S21 or CH21 style names the other systems use.
                _currentSystemPAL = PALBAustralian;
                _currentSystemDVBT = DVBTBAustralian;
                // The only negative value the constructor stores in _8MHzIndex.
                _8MHzIndex = -1;
                return;
            }
            // Tested last. Each test compares the whole string, so any input matches at most one
            // branch. Reordering the tests would change only how many conversions run before a
            // match, not which branch is taken.
            if (system.ToUpperInvariant() == "NEW ZEALAND B/G")
            {
                // Both New Zealand tables have 49 entries numbered 12 to 60, with the same names
                // in the same order.
                _currentSystemPAL = PALBGNewZealand;
                _currentSystemDVBT = DVBTBGNewZealand;
                _8MHzIndex = 12;
            }
            
        }

        /// <summary>
        /// Reading this property changes state. Each get returns the stored value and then adds
        /// one, so two reads right after construction give 1 and 2, and a third gives 3. Any read
        /// counts, even one made only to show the value. Setting stores the given value with no
        /// check against the tables: after NextChannel = 40, the next read returns 40 and leaves
        /// 41.
        /// </summary>
        public int NextChannel
        {
            // The increment comes after the value is taken, so with _nextChannel at 5 the getter
            // returns 5 and leaves 6. In C#'s default unchecked context, a read at int.MaxValue
            // returns int.MaxValue and leaves int.MinValue.
            get { return _nextChannel++; }
            // Accepts any int, including zero and negative values. The next get returns exactly
            // that value and then moves one past it.
            set { _nextChannel = value; }
        }

        /// <summary>
        /// Returns the list chosen by the constructor, or null when the system name matched no
        /// branch. Callers receive the live list. Adding, removing or renaming entries through it
        /// changes what GetIndex searches, because GetIndex walks the same object.
        /// </summary>
        public List<ChannelListElement> CurrentPAL
        {
            get { return _currentSystemPAL; }
        }

        /// <summary>
        /// Null under the same condition as CurrentPAL, since both are set together. Edits made
        /// through this list do not affect GetIndex, which reads only the PAL-named table.
        /// </summary>
        public List<ChannelListElement> CurrentDVBT
        {
            get { return _currentSystemDVBT; }
        }

        /// <summary>
        /// Has no setter, so callers cannot replace the list, but they can add, remove or edit its
        /// entries. The B/G branch of the constructor reads through this property, so after
        /// construction with "B/G", PALBG and CurrentPAL return one and the same object.
        /// </summary>
        public List<ChannelListElement> PALBG
        {
            // Returns the field itself on every call. Repeated reads give the same list, and no
            // call builds a fresh table.
            get { return PalBG; }
        }

        /// <summary>
        /// Returns Dvbt_BG, the list the B/G branch places in _currentSystemDVBT. It is available
        /// under any system: a ChannelList built for "I" still fills and returns the B/G tables,
        /// because every instance fills all twelve tables in its field initializers.
        /// </summary>
        public List<ChannelListElement> DVBTBG
        {
            get { return Dvbt_BG; }
        }

        public List<ChannelListElement> PALI
        {
            get { return PalI; }
        }

        /// <summary>
        /// Returns DvbtI, the partner of PALI under "I". GetIndex never reads it, so its leading
        /// numbers matter only to callers that read this list directly.
        /// </summary>
        public List<ChannelListElement> DVBTI
        {
            get { return DvbtI; }
        }

        /// <summary>
        /// Returns PalDK, the list GetIndex searches under "D/K". Lookups under that system return
        /// 3 to 99 for listed names, or 0.
        /// </summary>
        public List<ChannelListElement> PALDK
        {
            get { return PalDK; }
        }

        /// <summary>
        /// Returns DvbtDK, the D/K partner. It has the same order and numbers as PALDK, so position
        /// p in one matches position p in the other. For example, position 3 is SR01, number 6, at
        /// 111250 in PalDK and 114000 here.
        /// </summary>
        public List<ChannelListElement> DVBTDK
        {
            get { return DvbtDK; }
        }

        /// <summary>
        /// Returns PalL, the list GetIndex searches under "L". With 88 entries, a successful lookup
        /// there returns 1 to 88.
        /// </summary>
        public List<ChannelListElement> PALL
        {
            get { return PalL; }
        }

        /// <summary>
        /// Returns DvbtL, with 89 entries. Under "L" it becomes CurrentDVBT while GetIndex keeps
        /// searching PalL. A number from GetIndex, such as 16 for S21, is carried in this list by
        /// L20, not by S21.
        /// </summary>
        public List<ChannelListElement> DVBTL
        {
            get { return DvbtL; }
        }

        /// <summary>
        /// Returns PalBAustralian, the list the "AUSTRALIAN B" branch selects. GetIndex there
        /// matches SA, A- and CA names and returns 9 to 115. For example, "A-10" gives 23, because
        /// A-9A takes 22.
        /// </summary>
        public List<ChannelListElement> PALBAustralian
        {
            get { return PalBAustralian; }
        }

        /// <summary>
        /// Returns DvbtBAustralian, the partner of PALBAustralian. It has the same 107 names and
        /// numbers in the same order, so it pairs with that list by position.
        /// </summary>
        public List<ChannelListElement> DVBTBAustralian
        {
            get { return DvbtBAustralian; }
        }

        /// <summary>
        /// Returns PalBGNewZealand. Under "NEW ZEALAND B/G", GetIndex finds only CH21 to CH69 and
        /// returns 12 to 60. Any other name returns 0.
        /// </summary>
        public List<ChannelListElement> PALBGNewZealand
        {
            get { return PalBGNewZealand; }
        }

        /// <summary>
        /// Returns DvbtBGNewZealand, which pairs by position and number with PALBGNewZealand:
        /// position 0 is CH21, number 12, in both.
        /// </summary>
        public List<ChannelListElement> DVBTBGNewZealand
        {
            get { return DvbtBGNewZealand; }
        }

        internal int GetIndex(string channelstring)
        {
            // Walks entries in table order, so the cost is at most the table length: 98
            // comparisons for B/G and 107 for Australian B. Each name appears once per table as
            // built. If a duplicate is added through CurrentPAL, the earlier entry wins.
            foreach (ChannelListElement element in _currentSystemPAL)
            {
                // String == is an ordinal, case-sensitive comparison with no trimming, so "s21"
                // and " S21" both miss. A null argument equals none of the names as built and
                // falls through to 0. IsEnabled is not checked, so a disabled entry is still
                // found.
                if (element.ChannelString == channelstring)
                {
                    // Stops at the first match and returns that entry's number as stored,
                    // including any value a caller has since written into ChannelNumber.
                    return element.ChannelNumber;
                }
            }
            // 0 means no match, and it is also the result for an empty list. No table as built
            // uses 0 as a leading number (the lowest is 1), so the result can only be confused
            // with a found entry if a caller stores 0 in an entry.
            return 0;
        }
    }

    /// <summary>
    /// One table entry. Both constructors set IsEnabled to true and leave UsedBy null. Every
    /// property has a public setter, so anyone holding a table can change an entry, and every other
    /// reader of that list sees the change. The class does not override Equals, so two entries with
    /// identical values still compare by reference.
    /// </summary>
    public class ChannelListElement
    {

        /// <summary>
        /// Used for every table entry whose spacing is not given, which receives "8". Values are
        /// stored as passed, with no check that freq is positive or that title is non-null.
        /// </summary>
        public ChannelListElement(int no, int freq, string title)
        {
            ChannelNumber = no;
            Frequency = freq;
            ChannelString = title;
            // The default spacing is the string "8", the same type the four-argument form accepts.
            // Nothing in this class turns it into a number.
            ChannelSpacing = "8";
            // Every entry starts enabled. UsedBy is not assigned, so it stays null until set, and
            // ChannelAndFrequencyString renders that null as nothing.
            IsEnabled = true;
        }

        /// <summary>
        /// Stores spacing as given. In the tables the only explicit value passed is "7", so every
        /// entry built through this form has "7". A null or any other string would be kept
        /// unchanged.
        /// </summary>
        public ChannelListElement(int no, int freq, string title, string spacing)
        {
            ChannelNumber = no;
            Frequency = freq;
            ChannelString = title;
            ChannelSpacing = spacing;
            IsEnabled = true;
        }

        /// <summary>
        /// The leading number written in the table, which GetIndex returns. It is not the entry's
        /// position in its list: PalBG's first entry has number 4 at position 0.
        /// </summary>
        public int ChannelNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the value exactly as written in the table. ChannelAndFrequencyString prints it
        /// only when it is greater than 0, so 0 or a negative value is treated as no frequency for
        /// display.
        /// </summary>
        public int Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// The text GetIndex matches, case-sensitively. Changing it on an entry of the selected
        /// PAL-named table changes which lookups find that entry.
        /// </summary>
        public string ChannelString
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true by both constructors. Neither GetIndex nor ChannelAndFrequencyString reads
        /// it, so clearing it changes neither lookups nor display text.
        /// </summary>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// A string, "7" or "8" in the tables as built. It is kept as text and compared nowhere in
        /// this class.
        /// </summary>
        public string ChannelSpacing
        {
            get;
            set;
        }

        /// <summary>
        /// No constructor sets it, so it is null on every table entry until assigned. Within this
        /// class it appears only at the end of ChannelAndFrequencyString.
        /// </summary>
        public string UsedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the text afresh on every read with nothing cached, so it always reflects the
        /// current ChannelString, Frequency and UsedBy.
        /// </summary>
        public string ChannelAndFrequencyString
        {
            get
            {
                // A value greater than 0 selects the long form with the number in parentheses. 0
                // and negative values fall through to the bare name.
                if(Frequency > 0)
                {
                    // For S21 with 303250 and UsedBy null, the result is "S21 (303250) ", ending
                    // in a space, because concatenating null adds nothing. With UsedBy set to "X",
                    // it is "S21 (303250) X". The int is converted with its default ToString,
                    // which gives plain digits for a positive value.
                    return ChannelString + " ("+Frequency+") "+UsedBy;
                }
                else
                {
                    // Returns ChannelString alone, which is null if a caller has set the name to
                    // null.
                    return ChannelString;
                }
                
            }
            
        }


    }
}
