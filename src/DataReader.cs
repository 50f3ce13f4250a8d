/*
 * Loads a save record from PlayerPrefs: the stored text is Base64-decoded, DES-decrypted and read
 * as a sequence of short key codes, each followed by its value. Each Get call compares its key
 * with the one pending in the stream. On a match it reads the value; otherwise it returns the
 * caller's default and leaves the key pending, so callers must ask in the order DataWriter wrote
 * and may skip absent keys. Every value read goes into a CRC seeded like the writer's, and
 * ChecksumOk compares it with the stored CRC.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class DataReader
{
	Crc32 _checksum;
	int _emptycrc;
	short _nextKey;

	bool _eof;
	BinaryReader _in;

	public DataReader(string seed, string filename)
	{
		_checksum = new Crc32();
		_checksum.AddCrc(seed);
		// _emptycrc is the CRC of the seed alone. It is also the default for a missing CRC entry,
		// so an empty or unreadable save passes ChecksumOk when no fields were read.
		_emptycrc = _checksum.crc;

		_nextKey = -1;
		
		try {
			DebugOnly.Format("Loading data from PlayerPrefs {0} ", filename);
			// An absent or empty preference makes Decrypt return null, and a decoding exception
			// also leaves _in null; every Get then returns its default.
			_in = Decrypt(PlayerPrefs.GetString(filename));
		}
		catch (Exception e) {
			DebugOnly.Format ("Failed to open data file {0}", e);
		}
	}

	// squeeze a bit of machine code from it, why don't ya
	static byte[] bytes = Encoding.ASCII.GetBytes("KEY_" + SystemInfo.deviceUniqueIdentifier.Substring(0,4));

	BinaryReader Decrypt(Stream input)
	{
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		CryptoStream decStream = new CryptoStream(input, provider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
		return new BinaryReader(decStream);
	}

	BinaryReader Decrypt(string cryptedString)
	{
		// Convert the ciphertext string into a byte array.
		if (string.IsNullOrEmpty(cryptedString)) {
			return null;
		}

		// Create a new DES CSP.
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();



		// Read from the stream and decrypt.
		MemoryStream input = new MemoryStream(Convert.FromBase64String(cryptedString));
		CryptoStream decStream = new CryptoStream(input, provider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);

		 return new BinaryReader(decStream);
	}

	public void Close() {}

	public int GetInt(DataKey key, int defval = 0) 
	{
		// If reading the value throws, the default is kept and the key stays pending, so later
		// Gets keep comparing against it.
		if (NextKeyIs(key)) {
			try {
				defval = _in.ReadInt32();
				DidReadValue(defval);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public long GetLong(DataKey key, long defval) 
	{
		if (NextKeyIs(key)) {
			try {
				defval = _in.ReadInt64();
				// Only the low 32 bits go into the CRC, as in DataWriter.SetLong.
				DidReadValue((int) defval);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public bool GetBool(DataKey key, bool defval)
	{
		if (NextKeyIs(key)) {
			try {
				defval = _in.ReadBoolean();
				DidReadValue(defval ? 1 : 0);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public string GetString(DataKey key, string defval)
	{
		if (NextKeyIs(key)) {
			try {
				defval = _in.ReadString();
				DidReadValue(defval);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public float GetFloat(DataKey key, float defval)
	{
		if (NextKeyIs(key)) {
			try {
				defval = _in.ReadSingle();
				// The float is truncated to int for the CRC, as in SetFloat.
				DidReadValue((int)defval);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public DateTime GetDateTime(DataKey key, DateTime defval)
	{
		if (NextKeyIs(key)) {
			try {
				string stime = _in.ReadString();
				// Parses the text that SetDateTime wrote and adds that same text to the CRC, as
				// the writer's SetString did.
				defval = DateTime.Parse(stime);
				DidReadValue(stime);
			}
			catch (Exception ex) {
				DebugOnly.Format ("Decryption of value for key {0} failed with {1}!", key, ex);
			}
		}
		return defval;
	}

	public bool ChecksumOk()
	{
		// Call this after all fields are read. The running CRC is captured before the CRC entry
		// itself is read.
		int ourcrc = _checksum.crc;
		int thecrc = GetInt(DataKey.CRC, _emptycrc);
		return (thecrc == ourcrc);
	}

	bool NextKeyIs(DataKey key) 
	{
		// A new key code is read only when none is pending. A failed read marks the end of the
		// stream, and no key matches after that.
		if (_nextKey == -1 && _in != null && !_eof) {
			try {
				_nextKey = _in.ReadInt16();
			} catch {
				_eof = true;
			}
		}
		return (_nextKey == (int)key);
	}

	void DidReadValue(int v) 
	{ 
		_checksum.AddCrc(v); 
		// Resetting to -1 lets the next Get read a fresh key code.
		_nextKey = -1; 
	}

	void DidReadValue(string v) 
	{ 
		_checksum.AddCrc(v); 
		_nextKey = -1; 
	}
}
