namespace Packet
{
    /// <summary>
    /// What an exchange offer gives (ExchangeProductInfo.changeType): a prize into the bag, or
    /// currency.
    /// </summary>
    public static class ChangeType
    {
        public const int PRODUCT = 1;
        public const int CURRENCY = 4;
    }

    /// <summary>
    /// The global Result under this namespace's name: it converts both ways and compares by value.
    /// </summary>
    public struct Result
    {
        readonly global::Result value;

        Result(global::Result value)
        {
            this.value = value;
        }

        public static readonly Result SUCCESS = global::Result.SUCCESS;
        public static readonly Result ERR_INVALID_REQUEST = global::Result.ERR_INVALID_REQUEST;

        public static implicit operator Result(global::Result value) { return new Result(value); }
        public static implicit operator global::Result(Result result) { return result.value; }
        public static bool operator ==(Result a, Result b) { return a.value == b.value; }
        public static bool operator !=(Result a, Result b) { return a.value != b.value; }
        public override bool Equals(object obj) { return obj is Result && ((Result)obj).value == value; }
        public override int GetHashCode() { return (int)value; }
        public override string ToString() { return value.ToString(); }
    }
}
