using System.Text.Json;


namespace DorreLio
{
    /// <summary>
    /// RadioConfigurations is a field, so it serializes only with IncludeFields, which both Save
    /// and Load set.
    /// </summary>
    internal class RadioProfile
    {
        /// <summary>
        /// Getter/Setter of the flag upon load of the radio profiles
        /// </summary>
        public bool IsCustomProfile { get; set; }
        /// <summary>
        /// Getter/Setter of the name of the profile
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Getter/Setter of the list of radios
        /// </summary>
        public Dictionary<string, RadioConfiguration> RadioConfigurations = new Dictionary<string, RadioConfiguration>();
    }
}
