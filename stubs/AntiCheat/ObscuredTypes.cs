// Stand-in for CodeStage AntiCheat's ObscuredInt, ObscuredFloat and ObscuredBool: the value is kept
// masked with a random key in memory and converts both ways to its plain type. Equality and hash
// code go by value, so the types work as dictionary keys.
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
    {
        private static readonly Random keys = new Random();
        private readonly int currentCryptoKey;
        private readonly int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = keys.Next(1, int.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
        }

        /// <summary>
        /// Unlike CodeStage AntiCheat, this stub only unmasks the value. It keeps no fake copy and
        /// tells no cheating detector when memory is altered.
        /// </summary>
        private int Value { get { return hiddenValue ^ currentCryptoKey; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }

        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o ? Equals(o) : obj is int i && i == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return Value.CompareTo(other.Value); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        private static readonly Random keys = new Random();
        private readonly int currentCryptoKey;
        private readonly int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = keys.Next(1, int.MaxValue);
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        private float Value { get { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); } }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Value; }

        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(Value); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredFloat other) { return Value.CompareTo(other.Value); }
        public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private static readonly Random keys = new Random();
        private readonly byte currentCryptoKey;
        private readonly int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = (byte)keys.Next(1, 255);
            hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
        }

        private bool Value { get { return (hiddenValue ^ currentCryptoKey) == 213; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Value; }

        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o ? Equals(o) : obj is bool b && b == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }
}
