// Tests of the save file: DataWriter's encrypted, checksummed record read back by DataReader
// through the stand-in's PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataFileTests {

	public DataFileTests() {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soak-tests-" + Guid.NewGuid().ToString("N"));
		PlayerLoop.Reset();
	}

	[Fact]
	public void SaveIsReadBackAfterARestartWithItsChecksum() {
		DataWriter dw = new DataWriter("seed", "save");
		dw.SetInt(DataKey.Credits, 1234);
		dw.SetString(DataKey.ActiveCharacter, "runner");
		dw.SetBool(DataKey.MusicEnabled, false);
		dw.ChecksumSet();
		PlayerLoop.Reset();

		DataReader dr = new DataReader("seed", "save");
		Assert.Equal(1234, dr.GetInt(DataKey.Credits, 0));
		Assert.Equal("runner", dr.GetString(DataKey.ActiveCharacter, null));
		Assert.False(dr.GetBool(DataKey.MusicEnabled, true));
		Assert.True(dr.ChecksumOk());
	}
}
