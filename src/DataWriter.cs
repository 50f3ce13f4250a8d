/*
 * Builds a save record for PlayerPrefs. Each Set writes a short key code and its value through a
 * DES CryptoStream into memory, and adds the value to a CRC seeded with the caller's seed.
 * ChecksumSet appends that CRC and calls Close, which finishes the stream and stores it
 * Base64-encoded under the filename. Because of this, ChecksumSet is the last call on an instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class DataWriter
{
	Stream _targetStream;
	BinaryWriter _os;
	
	Crc32 _checksum;
	string _filename;

	public DataWriter (string seed, string filename)
	{
		DebugOnly.Format("Saving data to PlayerPrefs {0}", filename);

		_targetStream = new MemoryStream();
		_filename = filename;
		_checksum = new Crc32();
		_checksum.AddCrc(seed);

		// Create a new DES CSP.
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		
		
		// Write to the stream and encrypt.
		CryptoStream encStream = new CryptoStream(_targetStream, provider.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);

		_os = new BinaryWriter(encStream);
	}

	
	// squeeze a bit of machine code from it, why don't ya
	static byte[] bytes = Encoding.ASCII.GetBytes("KEY_" + SystemInfo.deviceUniqueIdentifier.Substring(0,4));
	
	public void Close() 
	{
		// Closing the BinaryWriter also closes the CryptoStream, which writes the final padded
		// block before the buffer is encoded.
		_os.Close();
		PlayerPrefs.SetString(_filename, Convert.ToBase64String((_targetStream as MemoryStream).GetBuffer()));
		PlayerPrefs.Save();
	}

	public void SetInt(DataKey key, int value) 
	{
		_os.Write((short) key);
		_os.Write(value);
		// Values enter the CRC in the same form DataReader adds them, so the two sums match on
		// load.
		_checksum.AddCrc(value);
	}

	public void SetLong(DataKey key, long value) 
	{
		_os.Write((short) key);
		_os.Write(value);
		_checksum.AddCrc((int) value);
	}

	public void SetFloat(DataKey key, float value) 
	{
		_os.Write((short) key);
		_os.Write(value);
		_checksum.AddCrc((int) value);
	}

	public void SetBool(DataKey key, bool value)
	{
		_os.Write((short) key);
		_os.Write(value);
		_checksum.AddCrc(value ? 1 : 0);
	}

	public void SetString(DataKey key, string val) 
	{
		// A null string writes neither key nor value, so the reader returns its default for that
		// key.
		if (val != null) {
			_os.Write((short) key);
			_os.Write(val);
			_checksum.AddCrc(val);
		}
	}

	public void SetDateTime(DataKey key, DateTime val)
	{
		// Stored as the DateTime's text form, which DataReader.GetDateTime parses back.
		SetString(key, val.ToString());
	}

	public void ChecksumSet() 
	{
		SetInt(DataKey.CRC, _checksum.crc);
		Close();
	}
}
