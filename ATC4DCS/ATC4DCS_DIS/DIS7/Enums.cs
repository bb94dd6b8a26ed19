/*
 * Defines the numeric codes for DIS version 7 protocol fields used by the radio and data PDUs,
 * plus a clock helper for timestamps. Each enum's underlying type sets the width of the value a
 * cast gives: byte for one-octet fields, ushort for two-octet ones. Casting a member to that type
 * yields the code to place in a header or record. A member without an explicit value is one more
 * than the member before it, so inserting or reordering members shifts every later code. DisTime
 * reads the current UTC clock on each access and keeps no state.
 */
namespace ATC4DCS_DIS.DIS7;
#region DataPDU

/// <summary>
/// Values are explicit and sparse. A header byte that matches none of them still casts to PDUType
/// without error, and Enum.IsDefined can tell the two cases apart.
/// </summary>
public enum PDUType : byte
{
    DataPDU = 20,
    TransmitterPDU = 25,
    SignalPDU = 26,
    ReceiverPDU = 27,
    IntercomSignalPDU = 31,
    IntercomControlPDU = 32
}

/// <summary>
/// The implicit numbering runs Other 0, Land 1, Air 2, Surface 3, Subsurface 4 and Space 5.
/// </summary>
public enum Domain : byte
{
    Other = 0,
    Land,
    Air,
    Surface,
    Subsurface,
    Space,
}

/// <summary>
/// NoStatement is 0, so a zeroed field reads as NoStatement.
/// </summary>
public enum LVCIndicator : byte
{
    NoStatement,
    Live,
    Virtual,
    Constructive,
}

public enum LiveEntityIndicator : byte
{
    NoLiveEntityData,
    LiveEntityDataPresent,
}

public enum LiveEntitySubprotocol : byte
{
    Other,
    EntityLiveSimulation,
    Instrumentation,
}

public enum TransferredEntityIndicator : byte
{
    NoDifference,
    Difference
}

public enum CoupledExtensionIndicator  : byte
{
    NotCoupled = 0,
    Coupled = 1
}

public enum IFFSimulationMode : byte
{
    Regeneration,
    Interactive
}
#endregion DataPDU

#region RadioPDUs
/// <summary>
/// Codes run from Other at 0 to NavigationAid at 13 with no gaps, so a member's position in the
/// list is its code.
/// </summary>
public enum RadioSystem : ushort
{
    Other,
    GenericRadioorSimpleIntercom,
    HAVEQUICKI,
    HAVEQUICKII,
    SATURN,
    SINCGARS,
    CCTTSINCGARS,
    EPLRS_EnhancedPositionLocationReportingSystem_,
    JTIDS_MIDS,
    Link11,
    Link11B,
    L_BandSATCOM,
    EnhancedSINCGARS7_3,
    NavigationAid,
}

/// <summary>
/// Codes before GC3 run without gaps from Other at 0 to WeaponsDataLink_CAMM_ at 70; values 71
/// through 98 have no member.
/// </summary>
public enum TDLType : ushort
{
    Other,
    PADIL,
    NATOLink_1,
    ATDL_1,
    Link11B_TADILB_,
    SituationalAwarenessDataLink_SADL_,
    Link16LegacyFormat_JTIDS_TADIL_J_,
    Link16LegacyFormat_JTIDS_FDL_TADIL_J_,
    Link11_TADILA_,
    IJMS,
    Link4A_TADILC_,
    Link4C,
    TIBS,
    ATL,
    ConstantSource,
    AbbreviatedCommandandControl,
    MILSTAR,
    ATHS,
    OTHGOLD,
    TACELINT,
    WeaponsDataLink_AWW_13_,
    AbbreviatedCommandandControl_deprecated_,
    EnhancedPositionLocationReportingSystem_EPLRS_,
    PositionLocationReportingSystem_PLRS_,
    SINCGARS,
    HAVEQUICKI,
    HAVEQUICKII,
    SATURN362,
    Intra_FlightDataLink1,
    Intra_FlightDataLink2,
    ImprovedDataModem_IDM_,
    AirForceApplicationProgramDevelopment_AFAPD_,
    CooperativeEngagementCapability_CEC_,
    ForwardAreaAirDefense_FAAD_DataLink_FDL_,
    GroundBasedDataLink_GBDL_,
    IntraVehicularInfoSystem_IVIS_,
    MarineTacticalSystem_MTS_,
    TacticalFireDirectionSystem_TACFIRE_,
    IntegratedBroadcastService_IBS_,
    AirborneInformationTransfer_ABIT_,
    AdvancedTacticalAirborneReconnaissanceSystem_ATARS_DataLink,
    BattleGroupPassiveHorizonExtensionSystem_BGPHES_DataLink,
    CommonHighBandwidthDataLink_CHBDL_,
    GuardrailInteroperableDataLink_IDL_,
    GuardrailCommonSensorSystemOne_CSS1_DataLink,
    GuardrailCommonSensorSystemTwo_CSS2_DataLink,
    GuardrailCSS2Multi_RoleDataLink_MRDL_,
    GuardrailCSS2DirectAirtoSatelliteRelay_DASR_DataLink,
    LineofSight_LOS_DataLinkImplementation_LOStether_,
    LightweightCDL_LWCDL_,
    L_52M_SR_71_,
    RivetReach_RivetOwlDataLink,
    SeniorSpan,
    SeniorSpur,
    SeniorStretch,
    SeniorYearInteroperableDataLink_IDL_,
    SpaceCDL,
    TR_1modeMISTAirborneDataLink,
    Ku_bandSATCOMDataLinkImplementation_UAV_,
    MissionEquipmentControlDatalink_MECDL_,
    RadarDataTransmittingSetDataLink,
    SurveillanceandControlDataLink_SCDL_,
    TacticalUAVVideo,
    UHFSATCOMDataLinkImplementation_UAV_,
    TacticalCommonDataLink_TCDL_,
    LowLevelAirPictureInterface_LLAPI_,
    WeaponsDataLink_AGM_130_,
    AutomaticIdentificationSystem_AIS_,
    WeaponsDataLink_AIM_120_,
    WeaponsDataLink_AIM_9_,
    WeaponsDataLink_CAMM_,
    /// <summary>
    /// The explicit 99 restarts the count, so the next members are 100, 101 and so on. The trailing
    /// number comments below confirm the run: the member marked 113 sits fourteen steps after GC3.
    /// </summary>
    GC3 = 99,
    Link16StandardizedFormat_JTIDS_MIDS_TADILJ_,
    Link16EnhancedDataRate_EDRJTIDS_MIDS_TADIL_J_,
    JTIDS_MIDSNetDataLoad_TIMS_TOMS_,
    Link22,
    AFIWCIADSCommunicationsLinks,
    F_22Intra_FlightDataLink_IFDL_,
    L_BandSATCOM,
    TSAFCommunicationsLink,
    EnhancedSINCGARS7_3,
    F_35MultifunctionAdvancedDataLink_MADL_,
    CursoronTarget,
    AllPurposeStructuredEurocontrolSurveillanceInformationExchange,
    VariableMessageFormat_VMF_overCombatNetRadio_VMFoverCNR_,
    Link16SurrogateforNon_NATOTDL363, // 113
    MQ_1_9C_BandLOSUplink,
    MQ_1_9C_BandLOSDownlink,
    MQ_1_9Ku_BandSATCOMUplink,
    MQ_1_9Ku_BandSATCOMDownlink,
    WeaponsDatalink_SDBII_,
    JTACSAUplink,
    CommonInteractiveBroadcast_CIB_, // 120
    JointRangeExtensionApplicationProtocolA_JREAPA_, // 121
    /// <summary>
    /// Values 122 through 124 have no member. The jump to 125 makes the next two members 126 and
    /// 127.
    /// </summary>
    JPALSDataLink = 125,
    OneSAFIADSCommunicationsLink,
    TacticalTargetingNetworkTechnology_TTNT_Application,
}

public enum RadioAttachedIndicator : byte
{
    NoStatement,
    Unattached,
    Attached,
}

public enum IntercomAttachmentIndicator : byte
{
    NoStatement,
    Unattached,
    Attached,
}

/// <summary>
/// Off is 0, OnButNotTransmitting 1 and OnAndTransmitting 2.
/// </summary>
public enum TransmitState : byte
{
    Off,
    OnButNotTransmitting,
    OnAndTransmitting,
}

public enum InputSource : byte
{
    Other,
    Pilot,
    Copilot,
    RadioOperator,
    ReconObserver,
    Gunner,
    Commander,
    DigitalDataDevice,
    Intercom,
    Audio,
}

public enum CryptoSystem : ushort
{
    NoEncryptionDevice,
    KY_28,
    KY_58,
    NarrowSpectrumSecureVoice_NSVE_,
    WideSpectrumSecureVoice_WSVE_,
    SINCGARSICOM,
    KY_75,
    KY_100,
    KY_57,
    KYV_5,
    Link11KG_40A_P_NTDS_,
    Link11BKG_40A_S,
    Link11KG_40AR,
    KGV_135A,
    TacticalSecureVoice_TSV_,
}

/// <summary>
/// The DIS detail codes take 0 through 10, ending at QAM64.
/// </summary>
public enum ModulationDetail : ushort
{
    Other,
    AmplitudeModulation,
    AmplitudeShiftKeying,
    FrequencyModulation,
    FrequencyShiftKeying,
    PhaseModulation,
    PhaseShiftKeying,
    ContinuousWave,
    PulseModulation,
    QAM16,
    QAM64,
    // The radio panel's own settings, beyond the DIS detail codes above.
    FM_Carrier,
    /// <summary>
    /// The implicit count continues here: FM_Carrier is 11, VHF 12, CVSD_EMBEDDED 13, and the four
    /// analog settings 14 to 17. They share one number space with the codes above, and only their
    /// place in the list separates them.
    /// </summary>
    VHF,
    CVSD_EMBEDDED,
    ANALOG_o_BACKGROUND_AND_INTERFERENCE_PROPAGATION,
    ANALOG_o_BACKGROUND_AND_INTERFERENCE_NO_PROPAGATION,
    ANALOG_x_BACKGROUD_NO_INTERFERENCE_PROPAGATION,
    ANALOG_x_BACKGROUND_NO_INTERFERENCE_NO_PROPAGATION,
}

/// <summary>
/// The implicit values are Encodedaudio 0, RawBinaryData 1, Application_SpecificData 2 and
/// Databaseindex 3.
/// </summary>
public enum EncodingClass : ushort
{
    Encodedaudio,
    RawBinaryData,
    Application_SpecificData,
    Databaseindex,
}

/// <summary>
/// Every member has an explicit value. Values 13 through 99 have no name, and 100 is the only
/// little-endian PCM code.
/// </summary>
public enum EncodingType : ushort
{	
	// Encoded audio
    EIGHT_bitmu_law_ITU_TG = 1,
	CVSD_MIL_STD_188_113_359 = 2,
	ADPCM_ITU_TG_726 = 3,
	SIXTEEN_bitLinearPCM2sComplement_BigEndian = 4,
	EIGHT_bitLinearPCM = 5,
	/// <summary>
	/// This member shares the value 5 with EIGHT_bitLinearPCM, so the two names compare equal and
	/// parsing either gives the same value. Which name ToString returns for 5 is not defined by
	/// .NET.
	/// </summary>
	Unsigned = 5,
	VQ_VectorQuantization__deprecated_ = 6,
	unavailableforuse_ = 7,
	GSMFull_Rate_ETSI06_10_ = 8,
	GSMHalf_Rate_ETSI06_20_ = 9,
	SpeexNarrowBand360 = 10,
	Opus361 = 11,

	LPC_10_FIPSPUB137_ = 12,
	SIXTEEN_bitLinearPCM2sComplement_LittleEndian = 100,
}

public enum SATCOMModulation : ushort
{
    Other,
    NoDelay,
}

public enum UnmodulatedModulation : ushort
{
    Other,
    ContinuousWaveemissionofanunmodulatedcarrier,
}

public enum PulseModulation : ushort
{
    Other,
    Pulse,
    XBandTACANPulse,
    YBandTACANPulse,
}

#endregion RadioPDUs

/// <summary>
/// Values 4 through 10 have no member. After the explicit 11, each letter group takes four
/// consecutive codes, so the B group starts at 15 and the Z group spans 63 to 66.
/// </summary>
public enum SubCategory : byte
{
    Other,
    JointElectronicsTypeDesignationSystem_JETDS_Non_specificSeries,
    ManufacturerDesignation,
    NationalDesignation,
    JETDSARCSet1 = 11,
    JETDSARCSet2,
    JETDSARCSet3,
    JETDSARCSet4,
    JETDSBRCSet1,
    JETDSBRCSet2,
    JETDSBRCSet3,
    JETDSBRCSet4,
    JETDSCRCSet1,
    JETDSCRCSet2,
    JETDSCRCSet3,
    JETDSCRCSet4,
    JETDSDRCSet1,
    JETDSDRCSet2,
    JETDSDRCSet3,
    JETDSDRCSet4,
    JETDSFRCSet1,
    JETDSFRCSet2,
    JETDSFRCSet3,
    JETDSFRCSet4,
    JETDSGRCSet1,
    JETDSGRCSet2,
    JETDSGRCSet3,
    JETDSGRCSet4,
    JETDSKRCSet1,
    JETDSKRCSet2,
    JETDSKRCSet3,
    JETDSKRCSet4,
    JETDSMRCSet1,
    JETDSMRCSet2,
    JETDSMRCSet3,
    JETDSMRCSet4,
    JETDSPRCSet1,
    JETDSPRCSet2,
    JETDSPRCSet3,
    JETDSPRCSet4,
    JETDSSRCSet1,
    JETDSSRCSet2,
    JETDSSRCSet3,
    JETDSSRCSet4,
    JETDSTRCSet1,
    JETDSTRCSet2,
    JETDSTRCSet3,
    JETDSTRCSet4,
    JETDSVRCSet1,
    JETDSVRCSet2,
    JETDSVRCSet3,
    JETDSVRCSet4,
    JETDSWRCSet1,
    JETDSWRCSet2,
    JETDSWRCSet3,
    JETDSWRCSet4,
    JETDSZRCSet1,
    JETDSZRCSet2,
    JETDSZRCSet3,
    JETDSZRCSet4,
}

/// <summary>
/// There is a single member, so a header family of any other value casts to an unnamed
/// ProtocolFamily.
/// </summary>
public enum ProtocolFamily : byte
{
    RadioCommunicationsFamily = 4,
}

/// <summary>
/// There is a single member at 7, so any other kind value read from a record has no name here.
/// </summary>
public enum EntityKind : byte
{
    Radio = 7,
}

/// <summary>
/// Major modulation, 16 bits on the wire.
/// </summary>
public enum ModulationMajor : ushort
{
    Other,
    Amplitude,
    AmplitudeAngle,
}

public static class DisTime
{
    /// <summary>
    /// DIS absolute timestamp: the time past the hour in units of 3600 s / 2^31, shifted left one
    /// bit, with the low bit set to mark it absolute.
    /// </summary>
    public static uint DisAbsoluteTimestamp
    {
        // Each read samples the clock again, so two reads in one packet can differ. Read the value
        // once if several fields must agree.
        get
        {
            DateTime now = DateTime.UtcNow;
            // Gives the seconds into the current UTC hour as a double in the range 0 to under
            // 3600. Millisecond precision is kept because the division by 1000.0 is done in
            // floating point.
            double secondsPastHour = now.Minute * 60 + now.Second + now.Millisecond / 1000.0;
            // Scales the fraction of the hour onto 0 to int.MaxValue and truncates. At exactly 30
            // minutes, 1800 / 3600 × 2147483647 = 1073741823.5, which becomes 1073741823. One unit
            // is about 1.68 microseconds, so a one-millisecond step moves the count by about 596.
            uint units = (uint)(secondsPastHour / 3600 * int.MaxValue);
            // units stays below 2^31, so the left shift fits in 32 bits. Continuing the example,
            // 1073741823 << 1 = 2147483646, and or-ing 1 gives 2147483647, with the absolute flag
            // in bit 0.
            return (units << 1) | 1;
        }
    }
}
