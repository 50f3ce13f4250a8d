/*
 * An account record for analytics. SetAccount returns a new TDGAAccount on every call and holds no
 * state. Each setter only checks whether the game is running outside the macOS and Windows
 * editors. The blocks behind that check are empty, so no setter has any observable effect.
 */
using UnityEngine;

public class TDGAAccount
{
	public TDGAAccount ()
	{
	}
	
	#region Public interface
	
	public static TDGAAccount SetAccount(string accountId)
	{
		TDGAAccount account = new TDGAAccount();
		// Uses the same editor test as every setter, and editor platforms never enter this block.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
		return account;
	}
	
	public void SetAccountName(string accountName)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	public void SetAccountType(AccountType type)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	public void SetLevel(int level)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	public void SetAge(int age)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	public void SetGender(Gender type)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	public void SetGameServer(string gameServer)
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	#endregion
}
