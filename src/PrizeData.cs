/*
 * Pairs a prize id with a count and reads or writes both through DataReader and DataWriter, id
 * first.
 */
using UnityEngine;

public class PrizeData 
{
	public string id;
	public int count;
	
	public PrizeData(string defid)
	{
		id = defid;
		count = 0;
	}
	
	public PrizeData(DataReader dr)
	{
		id = dr.GetString(DataKey.ID, string.Empty);
		count = dr.GetInt(DataKey.PrizeCount, 0);
	}
	
	public void Save(DataWriter dw)
	{
		dw.SetString(DataKey.ID, id);
		dw.SetInt(DataKey.PrizeCount, count);
	}
}
