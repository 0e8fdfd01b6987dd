// Stand-in for Anti-Cheat Toolkit's obscured types: int and float kept XOR-masked in memory, prefs kept obscured.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class Keys
	{
		static readonly System.Random random = new System.Random();   // not UnityEngine.Random: the game's rolls stay seeded
		public static int Next() { return random.Next(); }
	}

	/// <summary>
	/// Like ObscuredFloat below, this only masks the value in memory; Anti-Cheat Toolkit's obscured
	/// types also keep a decoy copy and report changed memory to its cheating detector.
	/// </summary>
	public struct ObscuredInt : IFormattable, IEquatable<ObscuredInt>
	{
		readonly int key, masked;

		ObscuredInt(int value) { key = Keys.Next(); masked = value ^ key; }

		int Value { get { return masked ^ key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.Value; }

		public override string ToString() { return Value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
		public bool Equals(ObscuredInt other) { return Value == other.Value; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	public struct ObscuredFloat : IFormattable, IEquatable<ObscuredFloat>
	{
		readonly int key, masked;

		ObscuredFloat(float value) { key = Keys.Next(); masked = BitConverter.SingleToInt32Bits(value) ^ key; }

		float Value { get { return BitConverter.Int32BitsToSingle(masked ^ key); } }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.Value; }

		public override string ToString() { return Value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
		public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	// Strings stored through PlayerPrefs as base64 of the XOR-masked text, with a checksum: a tampered value reads as the default.
	public static class ObscuredPrefs
	{
		const string secret = "stand-in prefs key";

		public static void SetString(string key, string value)
		{
			byte[] data = Mask(key, Encoding.UTF8.GetBytes(value));
			// The PlayerPrefs entry is stored under the plain key here, while Anti-Cheat Toolkit's
			// ObscuredPrefs also obscures the key name.
			PlayerPrefs.SetString(key, Convert.ToBase64String(data) + ":" + Checksum(key, value));
		}

		public static string GetString(string key, string defaultValue)
		{
			if (!PlayerPrefs.HasKey(key)) return defaultValue;
			string[] parts = PlayerPrefs.GetString(key, "").Split(':');
			try
			{
				string value = Encoding.UTF8.GetString(Mask(key, Convert.FromBase64String(parts[0])));
				return parts.Length == 2 && parts[1] == Checksum(key, value) ? value : defaultValue;
			}
			catch (FormatException) { return defaultValue; }
		}

		static byte[] Mask(string key, byte[] data)
		{
			byte[] k = Encoding.UTF8.GetBytes(secret + key);
			for (int i = 0; i < data.Length; i++) data[i] ^= k[i % k.Length];
			return data;
		}

		// FNV-1a over key and value.
		static string Checksum(string key, string value)
		{
			uint h = 2166136261;
			foreach (char c in key + "\n" + value) h = (h ^ c) * 16777619;
			return h.ToString("x8");
		}
	}
}
