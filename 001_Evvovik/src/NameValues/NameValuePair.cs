/*
 * Carries one name and one value string; the parameterless constructor leaves both null until they
 * are set.
 */
namespace NameValues
{
    public class NameValuePair
    {
        public NameValuePair()
        {
        }

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
