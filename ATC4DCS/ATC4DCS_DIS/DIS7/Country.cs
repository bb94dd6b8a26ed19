/*
 * Names the 16-bit DIS country codes, with each member's value being the code itself, so
 * converting between Country and ushort is a plain cast.
 */
namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// DIS country codes (16 bits on the wire). Members count up from Other = 0; the codes that have no
/// country (103, 167, 238 and 239) are skipped with an explicit value on the member after them.
/// </summary>
public enum Country : ushort
{
    /// <summary>
    /// Members from here take their values from their position alone, Other 0 up to Antarctica 8.
    /// Inserting, removing or reordering a member shifts every later implicit value up to the next
    /// explicit one, and so changes the codes sent on the wire.
    /// </summary>
    Other, Afghanistan, Albania, Algeria, AmericanSamoa, Andorra, Angola, Anguilla, Antarctica,
    AntiguaAndBarbuda, Argentina, Aruba, AshmoreAndCartierIslands, Australia, Austria, Bahamas,
    Bahrain, BakerIsland, Bangladesh, Barbados, BassasDaIndia, Belgium, Belize, Benin, Bermuda,
    Bhutan, Bolivia, Botswana, BouvetIsland, Brazil, BritishIndianOceanTerritory,
    BritishVirginIslands, Brunei, Bulgaria, BurkinaFaso, Myanmar, Burundi, Cambodia, Cameroon,
    Canada, CapeVerde, CaymanIslands, CentralAfricanRepublic, Chad, Chile, China, ChristmasIsland,
    CocosIslands, Colombia, Comoros, Congo, CookIslands, CoralSeaIslands, CostaRica, Cuba, Cyprus,
    Czechoslovakia, Denmark, Djibouti, Dominica, DominicanRepublic, Ecuador, Egypt, ElSalvador,
    EquatorialGuinea, Ethiopia, EuropaIsland, FalklandIslands, FaroeIslands, Fiji, Finland, France,
    FrenchGuiana, FrenchPolynesia, FrenchSouthernAndAntarcticLands, Gabon, Gambia, GazaStrip,
    Germany, Ghana, Gibraltar, GloriosoIslands, Greece, Greenland, Grenada, Guadeloupe, Guam,
    Guatemala, Guernsey, Guinea, GuineaBissau, Guyana, Haiti, HeardAndMcDonaldIslands, Honduras,
    /// <summary>
    /// Counting on from Other, Iraq lands on 102, so Ireland = 104 leaves 103 unnamed. If two
    /// members were added earlier, Iraq would reach 104 too; C# accepts such duplicate values
    /// without complaint. A cast of 103 to Country is legal but matches no member and prints as the
    /// number.
    /// </summary>
    HongKong, HowlandIsland, Hungary, Iceland, India, Indonesia, Iran, Iraq, Ireland = 104, Israel,
    Italy, CoteDIvoire, Jamaica, JanMayen, Japan, JarvisIsland, Jersey, JohnstonAtoll, Jordan,
    JuanDeNovaIsland, Kenya, KingmanReef, Kiribati, NorthKorea, SouthKorea, Kuwait, Laos, Lebanon,
    Lesotho, Liberia, Libya, Liechtenstein, Luxembourg, Madagascar, Macau, Malawi, Malaysia,
    Maldives, Mali, Malta, IsleOfMan, MarshallIslands, Martinique, Mauritania, Mauritius, Mayotte,
    Mexico, Micronesia, Monaco, Mongolia, Montserrat, Morocco, Mozambique, Namibia, Nauru,
    NavassaIsland, Nepal, Netherlands, NetherlandsAntilles, NewCaledonia, NewZealand, Nicaragua,
    Niger, Nigeria, Niue, NorfolkIsland, NorthernMarianaIslands, Norway, Oman, Pakistan,
    /// <summary>
    /// PalmyraAtoll counts to 166, so Panama = 168 leaves 167 unnamed.
    /// </summary>
    PalmyraAtoll, Panama = 168, PapuaNewGuinea, ParacelIslands, Paraguay, Peru, Philippines,
    PitcairnIslands, Poland, Portugal, PuertoRico, Qatar, Reunion, Romania, Rwanda,
    SaintKittsAndNevis, SaintHelena, SaintLucia, SaintPierreAndMiquelon,
    SaintVincentAndTheGrenadines, SanMarino, SaoTomeAndPrincipe, SaudiArabia, Senegal, Seychelles,
    SierraLeone, Singapore, SolomonIslands, Somalia, SouthGeorgiaAndSouthSandwichIslands,
    SouthAfrica, Spain, SpratlyIslands, SriLanka, Sudan, Suriname, Svalbard, Swaziland, Sweden,
    Switzerland, Syria, Taiwan, Tanzania, Thailand, Togo, Tokelau, Tonga, TrinidadAndTobago,
    TromelinIsland, Palau, Tunisia, Turkey, TurksAndCaicosIslands, Tuvalu, Uganda, USSR,
    UnitedArabEmirates, UnitedKingdom, UnitedStates, Uruguay, Vanuatu, VaticanCity, Venezuela,
    Vietnam, VirginIslands, WakeIsland, WallisAndFutuna, WesternSahara, WestBank, Samoa, Yemen,
    /// <summary>
    /// Samoa and Yemen count to 236 and 237, so the explicit 240 leaves 238 and 239 unnamed.
    /// </summary>
    SerbiaAndMontenegro = 240, Zaire, Zambia, Zimbabwe, Armenia, Azerbaijan, Belarus,
    BosniaAndHerzegovina, ClippertonIsland, Croatia, Estonia, Georgia, Kazakhstan, Kyrgyzstan,
    Latvia, Lithuania, Macedonia, MidwayIslands, Moldova, Montenegro, Russia, Serbia, Slovenia,
    /// <summary>
    /// The values run on to Slovakia at 268, well inside the 0..65535 range of ushort. A member
    /// appended after it would take 269.
    /// </summary>
    Tajikistan, Turkmenistan, Ukraine, Uzbekistan, CzechRepublic, Slovakia,
}
