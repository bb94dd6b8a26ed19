/*
 * Plain data classes describing a DCS mission, from the root Mission down through ground control,
 * triggers, results, drawings, weather, map and coalitions, with no logic of their own. No
 * reference property is initialized, so any of them is null until assigned; the ? marks only spell
 * that out for some. Property names mix camelCase, snake_case and PascalCase as they stand, and
 * any name-based mapping binds to them exactly, so a rename changes which key a property reads.
 */
using System.Collections.Generic;

namespace ATC4DCS_Common
{
    public class Mission
    {
        public GroundControl groundControl { get; set; }
        /// <summary>
        /// Dictionary&lt;string, object&gt; members like this hold untyped subtrees: nothing here
        /// constrains the values, so readers must check each value's runtime type before use.
        /// </summary>
        public Dictionary<string, object> requiredModules { get; set; }
        public MissionDate date { get; set; }
        /// <summary>
        /// trig and triggers share the Triggers type but are independent properties; filling one
        /// leaves the other untouched.
        /// </summary>
        public Triggers trig { get; set; }
        public int maxDictId { get; set; }
        public Result result { get; set; }
        public Dictionary<string, object> pictureFileNameN { get; set; }
        public Drawings drawings { get; set; }
        public string descriptionNeutralsTask { get; set; }
        public Dictionary<string, object> pictureFileNameServer { get; set; }
        public Weather weather { get; set; }
        public string theatre { get; set; }
        public Triggers triggers { get; set; }
        public Map map { get; set; }
        public Coalitions coalitions { get; set; }
        public string descriptionText { get; set; }
        public Dictionary<string, object> pictureFileNameR { get; set; }
        public string descriptionBlueTask { get; set; }
        public Dictionary<string, object> goals { get; set; }
        public string descriptionRedTask { get; set; }
        public Dictionary<string, object> pictureFileNameB { get; set; }
        public CoalitionDetail coalition { get; set; }
        public string sortie { get; set; }
        /// <summary>
        /// version, maxDictId, currentKey and start_time are ints, so a fractional value cannot be
        /// held in them.
        /// </summary>
        public int version { get; set; }
        public Dictionary<string, object> trigrules { get; set; }
        public int currentKey { get; set; }
        public Dictionary<string, object> failures { get; set; }
        public Dictionary<string, object> forcedOptions { get; set; }
        public int start_time { get; set; }
    }

    public class GroundControl
    {
        public Passwords passwords { get; set; }
        /// <summary>
        /// Keyed by string, with each Role carrying one int per side for neutrals, blue and red.
        /// </summary>
        public Dictionary<string, Role> roles { get; set; }
        public bool isPilotControlVehicles { get; set; }
    }

    public class Passwords
    {
        /// <summary>
        /// Each role's password entry is an optional untyped map rather than a string.
        /// </summary>
        public Dictionary<string, object>? artillery_commander { get; set; }
        public Dictionary<string, object>? instructor { get; set; }
        public Dictionary<string, object>? observer { get; set; }
        public Dictionary<string, object>? forward_observer { get; set; }
    }

    public class Role
    {
        public int neutrals { get; set; }
        public int blue { get; set; }
        public int red { get; set; }
    }

    /// <summary>
    /// Not a DateTime and not validated; new DateTime(Year, Month, Day) would rebuild one, throwing
    /// ArgumentOutOfRangeException for a value such as Month = 13 or Day = 0.
    /// </summary>
    public class MissionDate
    {
        public int Day { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
    }

    public class Triggers
    {
        public Dictionary<string, object> actions { get; set; }
        public Dictionary<string, object> events { get; set; }
        public Dictionary<string, object> custom { get; set; }
        public Dictionary<string, object> func { get; set; }
        public Dictionary<string, object> flag { get; set; }
        public Dictionary<string, object> conditions { get; set; }
        public Dictionary<string, object> customStartup { get; set; }
        public Dictionary<string, object> funcStartup { get; set; }
        public Dictionary<string, object> zones { get; set; }
    }

    public class ResultSection
    {
        public Dictionary<string, object> conditions { get; set; }
        public Dictionary<string, object> actions { get; set; }
        public Dictionary<string, object> func { get; set; }
    }

    /// <summary>
    /// total sits beside three optional sections, offline, blue and red, which share the
    /// ResultSection shape of conditions, actions and func maps.
    /// </summary>
    public class Result
    {
        public ResultSection? offline { get; set; }
        public int total { get; set; }
        public ResultSection? blue { get; set; }
        public ResultSection? red { get; set; }
    }

    public class Drawings
    {
        public DrawingOptions options { get; set; }

        /// <summary>
        /// Layers keep list order, unlike the keyed maps elsewhere in this model.
        /// </summary>
        public List<DrawingLayer> layers { get; set; }
    }

    public class DrawingOptions
    {
        public HiddenOnF10Map hiddenOnF10Map { get; set; }
    }

    /// <summary>
    /// Six roles, each with a Neutral/Blue/Red flag set in VisibilitySetting; an unset flag reads
    /// false.
    /// </summary>
    public class HiddenOnF10Map
    {
        public VisibilitySetting Observer { get; set; }
        public VisibilitySetting Instructor { get; set; }
        public VisibilitySetting ForwardObserver { get; set; }
        public VisibilitySetting Spectrator { get; set; }
        public VisibilitySetting ArtilleryCommander { get; set; }
        public VisibilitySetting Pilot { get; set; }
    }

    public class VisibilitySetting
    {
        public bool Neutral { get; set; }
        public bool Blue { get; set; }
        public bool Red { get; set; }
    }

    public class DrawingLayer
    {
        public bool visible { get; set; }
        public string name { get; set; }
        public Dictionary<string, object> objects { get; set; }
    }

    /// <summary>
    /// Numeric fields mix types: qnh, atmosphere_type and type_weather are ints, while dust_density
    /// and groundTurbulence are doubles.
    /// </summary>
    public class Weather
    {
        public Wind wind { get; set; }
        public bool enable_fog { get; set; }
        public Season season { get; set; }
        public int qnh { get; set; }
        public Dictionary<string, object>? cyclones { get; set; }
        public double dust_density { get; set; }
        public bool enable_dust { get; set; }
        public Clouds clouds { get; set; }
        public int atmosphere_type { get; set; }
        public double groundTurbulence { get; set; }
        public Halo halo { get; set; }
        public int type_weather { get; set; }
        public bool modifiedTime { get; set; }
        public string name { get; set; }
        public Fog fog { get; set; }
        public Visibility visibility { get; set; }
    }

    public class WindLayer
    {
        public double speed { get; set; }
        public int dir { get; set; }
    }

    public class Wind
    {
        /// <summary>
        /// Any of the three wind layers may be absent; each carries a double speed and an int dir.
        /// </summary>
        public WindLayer? at8000 { get; set; }
        public WindLayer? atGround { get; set; }
        public WindLayer? at2000 { get; set; }
    }

    public class Season
    {
        public int temperature { get; set; }
    }

    public class Clouds
    {
        public int thickness { get; set; }
        public int density { get; set; }
        public string preset { get; set; }
        public int base_height { get; set; }
        public int iprecptns { get; set; }
    }

    public class Halo
    {
        public string preset { get; set; }
    }

    public class Fog
    {
        public int visibility { get; set; }
        public int thickness { get; set; }
    }

    public class Visibility
    {
        public int distance { get; set; }
    }

    public class Map
    {
        public double centerY { get; set; }
        public double zoom { get; set; }
        public double centerX { get; set; }
    }

    /// <summary>
    /// Coalitions lists plain ints per side, while CoalitionDetail below gives each side a name,
    /// bullseye, nav points and country map.
    /// </summary>
    public class Coalitions
    {
        public List<int> neutrals { get; set; }
        public List<int> blue { get; set; }
        public List<int> red { get; set; }
    }

    public class CoalitionDetail
    {
        /// <summary>
        /// A side may be absent, so reading blue.bullseye needs a null check first.
        /// </summary>
        public CoalitionSide? neutrals { get; set; }
        public CoalitionSide? blue { get; set; }
        public CoalitionSide? red { get; set; }
    }

    public class CoalitionSide
    {
        public Bullseye bullseye { get; set; }
        public Dictionary<string, object> nav_points { get; set; }
        public string name { get; set; }
        public Dictionary<string, object> country { get; set; }
    }

    public class Bullseye
    {
        /// <summary>
        /// Coordinates are doubles with y declared before x, as Map declares centerY before
        /// centerX.
        /// </summary>
        public double y { get; set; }
        public double x { get; set; }
    }
}
