namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// This is the only list here stored as a single byte, so every value must stay within 0 to 255.
/// The numbers skip 39 and 43 to 49. Values in those gaps still cast without error but match no
/// member, so handlers need a default branch.
/// </summary>
public enum Category : byte
{
    /// <summary>
    /// Radio not elsewhere categorized - Std 1278.1 Enumeration
    /// </summary>
    Other = 0,

    /// <summary>
    /// Radio capable of both voice transmission and reception - Std 1278.1 Enumeration
    /// </summary>
    VoiceTransmissionReception = 1,

    /// <summary>
    /// Radio capable of digital data in any of several possible formats - Std 1278.1 Enumeration
    /// </summary>
    DataLinkTransmissionReception = 2,

    /// <summary>
    /// Radio capable of both voice and digital data transmission and reception - Std 1278.1 Enumeration
    /// </summary>
    VoiceandDataLinkTransmissionReception = 3,

    /// <summary>
    /// Instrumented Landing System(ILS) Glideslope (GS) Transmitter - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_GlideslopeTransmitter = 4,

    /// <summary>
    /// Instrumented Landing System(ILS) Localizer (LOC) Transmitter - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_LocalizerTransmitter = 5,

    /// <summary>
    /// Instrumented Landing System(ILS) Outer Marker (OM) Beacon - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_OuterMarkerBeacon = 6,

    /// <summary>
    /// Instrumented Landing System(ILS) Middle Marker (MM) Beacon - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_MiddleMarkerBeacon = 7,

    /// <summary>
    /// Instrumented Landing System(ILS) Inner Marker (IM) Beacon - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_InnerMarkerBeacon = 8,

    /// <summary>
    /// Instrumented Landing System(ILS) receiver (also known as a platform (platform radio)) - Std 1278.1 Enumeration
    /// </summary>
    InstrumentedLandingSystem_ILS_Receiver_PlatformRadio_ = 9,

    /// <summary>
    /// Tactical Air Navigation(TACAN) transmitter ground fixed equipment - Std 1278.1 Enumeration
    /// </summary>
    TacticalAirNavigation_TACAN_Transmitter_GroundFixedEquipment_ = 10,

    /// <summary>
    /// Tactical Air Navigation(TACAN) receiver moving platform (mobile platform) equipment - Std 1278.1 Enumeration
    /// </summary>
    TacticalAirNavigation_TACAN_Receiver_MovingPlatformEquipment_ = 11,

    /// <summary>
    /// Tactical Air Navigation(TACAN) transmitter / receiver moving platform (mobile platform) equipment - Std 1278.1 Enumeration
    /// </summary>
    TacticalAirNavigation_TACAN_TransmitterReceiver_MovingPlatformEquipment_ = 12,
    
    /// <summary>
    /// Variable omni-ranging (VOR - VHF Omni Directional Ranging) transmitter ground fixed equipment - Std 1278.1 Enumeration
    /// </summary>
    VariableOmni_Ranging_VOR_Transmitter_GroundFixedEquipment_ = 13,

    /// <summary>
    /// Variable omni-ranging (VOR - VHF Omni Directional Ranging) with distance measuring equipment (DME) transmitter ground fixed  equipment - Std 1278.1 Enumeration
    /// </summary>
    VariableOmni_Ranging_VOR_withDistanceMeasuringEquipment_DME_Transmitter_GroundFixedEquipment_ = 14,

    /// <summary>
    /// Combined VOR / Instrument Landing System(ILS) receiver (also called a combined platform (platform radio)) - Std 1278.1 Enumeration
    /// </summary>
    CombinedVORILSReceiver_MovingPlatformEquipment_ = 15,

    /// <summary>
    /// Combined VOR / TACAN transmitter(also called a VORTAC transmitter) - Std 1278.1 Enumeration
    /// </summary>
    CombinedVOR_TACAN_VORTAC_Transmitter = 16,

    /// <summary>
    /// Non-Directional Beacon (NDB) transmitter - Std 1278.1 Enumeration
    /// </summary>
    Non_DirectionalBeacon_NDB_Transmitter = 17,

    /// <summary>
    /// Non-Directional Beacon (NDB) receiver - Std 1278.1 Enumeration
    /// </summary>
    Non_DirectionalBeacon_NDB_Receiver = 18,

    /// <summary>
    /// Non-Directional Beacon (NDB) with Distance Measuring Equipment (DME) transmitter - Std 1278.1 Enumeration
    /// </summary>
    Non_DirectionalBeacon_NDB_withDistanceMeasuringEquipment_DME_Transmitter = 19,

    /// <summary>
    /// Distance Measuring Equipment (DME) - Std 1278.1 Enumeration
    /// </summary>
    DistanceMeasuringEquipment_DME_ = 20,

    /// <summary>
    /// Link 16 Terminal - Std 1278.1 Enumeration
    /// </summary>
    Link16Terminal = 21,

    /// <summary>
    /// Link 11 Terminal - Std 1278.1 Enumeration
    /// </summary>
    Link11Terminal = 22,

    /// <summary>
    /// Link 11B Terminal - Std 1278.1 Enumeration
    /// </summary>
    Link11BTerminal = 23,

    /// <summary>
    /// EPLRS SADL Terminal - Std 1278.1 Enumeration
    /// </summary>
    EPLRSSADLTerminal = 24,

    /// <summary>
    /// F-22 Intra-Flight Data Link(IFDL) - Std 1278.1 Enumeration
    /// </summary>
    F_22Intra_FlightDataLink_IFDL_ = 25,

    /// <summary>
    /// F-35 Multifunction Advanced Data Link (MADL) - Std 1278.1 Enumeration
    /// </summary>
    F_35MultifunctionAdvancedDataLink_MADL_ = 26,

    /// <summary>
    /// SINCGARS Terminal - Std 1278.1 Enumeration
    /// </summary>
    SINCGARSTerminal = 27,

    /// <summary>
    /// L-Band SATCOM Terminal - Std 1278.1 Enumeration
    /// </summary>
    L_BandSATCOMTerminal = 28,

    /// <summary>
    /// IBS Terminal - Std 1278.1 Enumeration
    /// </summary>
    IBSTerminal = 29,

    /// <summary>
    /// Global Positioning System - Std 1278.1 Enumeration
    /// GPS - a facility of a system of earth-orbiting satellites that, in addition to other functions, 
    /// transmits precision time and frequency data whereby a receiver's position can be determined in three coordinates.
    /// </summary>
    GPS = 30,

    /// <summary>
    /// Tactical Video - Std 1278.1 Enumeration
    /// </summary>
    TacticalVideo = 31,

    /// <summary>
    /// Air-To-Air Missile Datalink- Std 1278.1 Enumeration
    /// </summary>
    Air_to_AirMissileDatalink = 32,

    /// <summary>
    /// Link 16 Surrogate for Non-NATO TDL Terminal UID-0-508-514 - Std 1278.1 Enumeration
    /// </summary>
    Link16SurrogateforNon_NATOTDLTerminal160 = 33,

    /// <summary>
    /// MQ-19 C-Band Line-Of-Sight (LOS) Datalink - Std 1278.1 Enumeration
    /// </summary>
    MQ_19C_BandLOSDatalink = 34,

    /// <summary>
    /// MQ-19 Ku-Band SATCOM Datalink - Std 1278.1 Enumeration
    /// </summary>
    MQ_19Ku_BandSATCOMDatalink = 35,

    /// <summary>
    /// Air-To-Ground Weapon Datalink - Std 1278.1 Enumeration
    /// </summary>
    Air_to_GroundWeaponDatalink = 36,

    /// <summary>
    /// Automatic Identification System(AIS) - Std 1278.1 Enumeration
    /// </summary>
    AutomaticIdentificationSystem_AIS_ = 37,

    /// <summary>
    /// JPALS Datalink - Std 1278.1 Enumeration
    /// </summary>
    JPALSDataLink = 38,

    /// <summary>
    /// Combat Search and Rescue(CSAR) Radio- Std 1278.1 Enumeration
    /// </summary>
    CombatSearchandRescue_CSAR_Radio = 40,

    /// <summary>
    /// Counter Unmanned Aircraft System(C - UAS) Radio - Std 1278.1 Enumeration
    /// </summary>
    CounterUnmannedAircraftSystem_C_UAS_Radio = 41,

    /// <summary>
    /// Emergency Position -Indicating Radio Beacons(EPIRB) - Std 1278.1 Enumeration
    /// </summary>
    EmergencyPosition_IndicatingRadioBeacons_EPIRB_ = 42,

    /// <summary>
    /// Electronic Attack Systems - Std 1278.1 Enumeration
    /// </summary>
    ElectronicAttackSystems = 50,

    /// <summary>
    /// (TTNT) Tactical Targeting Network Technology - Std 1278.1 Enumeration
    /// </summary>
    TacticalTargetingNetworkTechnology_TTNT_ = 51
}
