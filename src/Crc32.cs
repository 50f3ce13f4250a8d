/*
 * A running CRC-32 over strings (UTF-8) and ints (4 bytes, little end first), used to checksum the
 * saved data. The arithmetic is System.IO.Hashing's, so the value is the same on every run.
 */
using System;
using System.Text;

public class Crc32 {
	System.IO.Hashing.Crc32 _crc = new System.IO.Hashing.Crc32();

	public void AddCrc(string s) {
		_crc.Append(Encoding.UTF8.GetBytes(s));
	}

	public void AddCrc(int v) {
		_crc.Append(BitConverter.GetBytes(v));
	}

	public int crc { get { return (int)_crc.GetCurrentHashAsUInt32(); } }
}
