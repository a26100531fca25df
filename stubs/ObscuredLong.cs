// Stand-in for the anti-cheat ObscuredLong: a long kept in memory XOR-ed with a random key, read
// back through its conversions.
using System;
using System.Security.Cryptography;

/// <summary>
/// Keeps a long XOR-ed with a fresh random key; equality, hashing and text use the decoded value.
/// </summary>
public struct ObscuredLong : IEquatable<ObscuredLong>
{
    private long cryptoKey;
    private long hiddenValue;

    private ObscuredLong(long value)
    {
        cryptoKey = BitConverter.ToInt64(RandomNumberGenerator.GetBytes(8), 0);
        hiddenValue = value ^ cryptoKey;
    }

    public static implicit operator ObscuredLong(long value)
    {
        return new ObscuredLong(value);
    }

    public static implicit operator long(ObscuredLong value)
    {
        return value.hiddenValue ^ value.cryptoKey;
    }

    public bool Equals(ObscuredLong other)
    {
        return (long)this == (long)other;
    }

    public override bool Equals(object obj)
    {
        return obj is ObscuredLong && Equals((ObscuredLong)obj);
    }

    public override int GetHashCode()
    {
        return ((long)this).GetHashCode();
    }

    public override string ToString()
    {
        return ((long)this).ToString();
    }
}
