using System.Collections.Generic;
using UnityEngine;
using System;

public class BoostObject{
    public int Id;
    public string name;
    public string desc;
    public int days;

    public BoostObject(int id, string n, string d, int day){
        Id = id;
        name = n;
        desc = d;
        days = day;
    }
}

public class GiftManager
{
    private static GiftManager instance = null;
	public List<BoostObject> BoostObjects1;
    public List<BoostObject> BoostObjects2;
    public int[] canUpgradeLevels = {13, 19, 22, 28, 40, 54, 104, 108, 121, 129, 137, 165, 187, 194, 201, 208};
    
	private GiftManager()
	{
		BoostObjects1 = new List<BoostObject>();
		BoostObjects2 = new List<BoostObject>();

		BoostObjects1.Add(new BoostObject(1, "toothbrush", "10", 10));
        BoostObjects1.Add(new BoostObject(2, "toothpaste", "10", 10));
		BoostObjects1.Add(new BoostObject(3, "towel", "10", 10));

		BoostObjects2.Add(new BoostObject(4, "water", "10", 10));
		BoostObjects2.Add(new BoostObject(5, "cola", "10", 10));
	}

	public static GiftManager Instance
	{
		get {
			if(instance == null)
				instance = new GiftManager();
			return instance;
		}
	}

	/// <summary>
	/// Gets the boost object.
	/// </summary>
	/// <returns>The boost object.</returns>
	/// <param name="id">Identifier.</param>
	public BoostObject GetboostObjectbyId(int id)
	{
		// Searches the first list, then the second. Returns null when the id is in neither.
		BoostObject obj = Instance.GetBoostObject1(id);
		if(obj == null)
			obj = Instance.GetBoostObject2(id);
		return obj;
	}

	/// <summary>
	/// Gets the boost object1.
	/// </summary>
	/// <returns>The boost object1.</returns>
	/// <param name="id">Identifier.</param>
	public BoostObject  GetBoostObject1(int id)
	{
		return BoostObjects1.Find(x=>x.Id == id);
	}

	/// <summary>
	/// Gets the boost object2.
	/// </summary>
	/// <returns>The boost object2.</returns>
	/// <param name="id">Identifier.</param>
	public BoostObject  GetBoostObject2(int id)
	{
		return BoostObjects2.Find(x=>x.Id == id);
	}


	/// <summary>
	/// Gets the random boost obj ct1.
	/// </summary>
	/// <returns>The random boost obj ct1.</returns>
	public int GetRandomBoostObjct1()
	{   
        // The int Range excludes its max, giving 1..Count. This relies on the first list's ids
        // being 1..Count with no gaps.
        return UnityEngine.Random.Range(1, BoostObjects1.Count+1); 
	}

	/// <summary>
	/// Gets the random boost obj ct2.
	/// </summary>
	/// <returns>The random boost obj ct2.</returns>
	public int GetRandomBoostObjct2()
	{
        // Gives the first id through the last id inclusive, here 4..5. This assumes ascending ids
        // with no gaps and throws on an empty list.
        return UnityEngine.Random.Range(BoostObjects2[0].Id, BoostObjects2[BoostObjects2.Count-1].Id+1);
	}

    public GiftType GetWinpageGiftType()
    {
        // 0..99: below 68 gives a spin (68%), and the rest give Coin_25. The final return
        // satisfies the compiler's all-paths rule.
        int rate = UnityEngine.Random.Range(0, 100);
        if (rate < 68)
            return GetRandomSpinType();
        else if (rate < 100)
            return GiftType.Coin_25;
        return GiftType.Coin_25;
    }

    private GiftType GetRandomSpinType()
    {
        // Yields 0 or 1, so each spin type comes up 34% overall.
        int rate = UnityEngine.Random.Range(0, 2);
        return (rate == 1) ? GiftType.SpinReward : GiftType.SpinReward_Box;
    }
}
