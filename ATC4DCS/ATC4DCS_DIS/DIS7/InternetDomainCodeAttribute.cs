/*
 * Attribute that attaches one string code to a field, read back through reflection; it is
 * inherited and cannot be repeated.
 */
namespace ATC4DCS_DIS.DIS7
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class InternetDomainCodeAttribute : Attribute
    {
        public InternetDomainCodeAttribute(string internetDomainCode)
        {
            this.InternetDomainCode = internetDomainCode;
        }

        public string InternetDomainCode
        {
            get;
        }
    }
}
