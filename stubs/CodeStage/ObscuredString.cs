// Stand-in for the Anti-Cheat Toolkit's ObscuredString: holds the string as is, no memory obfuscation.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredString
    {
        private readonly string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
