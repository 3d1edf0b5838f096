// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): MSI boolean property values.
namespace Enterprise.Installation.CustomActions
{
    public struct InstallerBool
    {
        private readonly bool _value;

        private InstallerBool(bool value) => _value = value;

        public static InstallerBool Parse(string value) => new InstallerBool(!string.IsNullOrEmpty(value) && value != "0");

        public static explicit operator string(InstallerBool value) => value._value ? "1" : "0";

        public static explicit operator InstallerBool(bool value) => new InstallerBool(value);

        public static explicit operator bool(InstallerBool value) => value._value;
    }
}
