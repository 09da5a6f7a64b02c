/*
 * Loads the Data text resource as a CSV table once, unless the shared dictionary is already
 * filled. Each row is stored by its first cell. The header row's first cell is forced to "Level",
 * so the header is stored under that key and its other cells name the columns. Select and Get find
 * a column by its title in that header, then read the row keyed by the level number. Example:
 * header "x,HP,ATK" and row "3,50,7" give Get("ATK", 3) = "7".
 */
using UnityEngine;

public class DataManager : MonoBehaviour 
{
	private int mDataIndex = -1;

	// Use this for initialization
	void Start () {
		if(Defines.MyProfile.mDictionary.Count == 0){
			TextAsset file = Resources.Load("Data", typeof(TextAsset)) as TextAsset;
			ReadCSV(file);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void ReadCSV(TextAsset asset){

		ByteReader mReader = new ByteReader(asset);
		BetterList<string> values = mReader.ReadCSV();
		
		// The header row is stored under "Level" whatever its first cell says, because Select and
		// Get look it up by that key.
		values[0] = "Level";

		Defines.MyProfile.mDatas = new string[values.size-1];
		
		for (int i = 0; i < Defines.MyProfile.mDatas.Length; ++i)
		{
			Defines.MyProfile.mDatas[i] = values[i+1];
		}


		Defines.MyProfile.mDictionary.Clear();

		for (; ; )
		{
			AddCSV(values);

			values = mReader.ReadCSV();
			if (values == null) break;
		}
	}

	void AddCSV (BetterList<string> values)
	{
		// Rows with fewer than two cells are skipped.
		if (values.size < 2) 
			return;
		
		string[] temp = new string[values.size-1];
		for (int i = 1; i < values.size; i++)
			temp[i-1] = values[i];

		
		try
		{
			// A duplicate key throws here; it is logged and the row is skipped.
			Defines.MyProfile.mDictionary.Add(values[0], temp);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Unable to add '" + values[0] + "' to the Localization dictionary.\n" + ex.Message);
		}
	}

	public bool Select (string strTitle){
		mDataIndex = -1;

		if (Defines.MyProfile.mDictionary.Count == 0) 
			return false;
		
		string[] temp;

		if (Defines.MyProfile.mDictionary.TryGetValue("Level", out temp))
		{	

			for(int i=0; i < temp.Length; i++)
			{
				if(temp[i] == strTitle)
				{
					mDataIndex = i;

					return true;
				}
			}
		}
		
		return false;
		
	}
	
	public string Get (int nLv)
	{
		
		// Uses the column index from the last Select or Get(string, int). It returns empty if no
		// column was found, or if the row is missing or too short.
		if (mDataIndex != -1)
		{
			
			
			string[] temp;
			
			if (Defines.MyProfile.mDictionary.TryGetValue(nLv.ToString(), out temp) && mDataIndex < temp.Length)
			{
				return temp[mDataIndex];
			}
		}
		
		return string.Empty;
	}
	
	public string Get (string strTitle, int nLv)
	{
		mDataIndex = -1;

		if (Defines.MyProfile.mDictionary.Count == 0) 
			return string.Empty;
		
		string[] temp;

		if (Defines.MyProfile.mDictionary.TryGetValue("Level", out temp))
		{	

			for(int i=0; i < temp.Length; i++)
			{
				if(temp[i] == strTitle)
				{
					mDataIndex = i;
					break;
				}
			}
		}



		if (mDataIndex != -1)
		{
			
			
			string[] arr;
			
			if (Defines.MyProfile.mDictionary.TryGetValue(nLv.ToString(), out arr) && mDataIndex < arr.Length)
			{
				return arr[mDataIndex];
			}
		}
		
		return string.Empty;
	}

	
}
