/*
 * Records extra words found per level and whether each has been exchanged for a reward, persisting
 * everything to "extwordpgr.dat" through CacheUtil. Init loads that file or starts empty and must
 * run before any other call, since all of them read extraWordProgressInfo. Each successful claim
 * marks a batch of unrewarded words and raises rewardedCount. A higher rewardedCount raises both
 * the words needed for the next claim and the bonus.
 */
using System;
using System.Collections.Generic;

public class ExtraWordsManager
{
    public static ExtraWordsProgressInfo extraWordProgressInfo;

    public ExtraWordsManager()
    {

    }

    public static void Init()
    {
        // A loaded object is used as stored; the list is only created here for a brand-new, empty
        // record.
        extraWordProgressInfo = CacheUtil.Load<ExtraWordsProgressInfo>("extwordpgr.dat");
        if (extraWordProgressInfo == null)
        {
            extraWordProgressInfo = new ExtraWordsProgressInfo();
            if (extraWordProgressInfo.extraWordRecords == null)
            {
                extraWordProgressInfo.extraWordRecords = new List<ExtraWordRecord>();
            }
        }
    }
        

	/// <summary>
	/// Gets the unleashed extra words.
	/// </summary>
	/// <returns>The unleashed extra words.</returns>
	/// <param name="level">Level.</param>
	public static List<string> GetUnleashedExtraWords(int level)
	{
        List<ExtraWordRecord> words = extraWordProgressInfo.extraWordRecords.FindAll( x => x.level == level);
        return words.ConvertAll(x => x.word);
    }

	/// <summary>
	/// Adds the extra word.
	/// </summary>
	/// <param name="word">Word.</param>
	/// <param name="level">Level.</param>
	public static void AddExtraWord(string word, int level)
	{
		//check existence
		bool exist = extraWordProgressInfo.extraWordRecords.Exists( x=>  x.level == level && object.Equals(x.word, word));
		// The same word at the same level is skipped, but at another level it is recorded again;
		// this check is case-sensitive, unlike IsAlreadyFound.
		if(exist)
			return;

		ExtraWordRecord record = new ExtraWordRecord();
		record.level = level;
		record.word = word;
		record.rewarded = false;
		extraWordProgressInfo.extraWordRecords.Add(record);
        SaveExtraWords();
	}

	/// <summary>
	/// Determines whether this instance is already found the specified word.
	/// </summary>
	/// <returns><c>true</c> if this instance is already found the specified word; otherwise, <c>false</c>.</returns>
	/// <param name="word">Word.</param>
	public static bool IsAlreadyFound(string word)
	{
        // Ignores level and case, so a word found on any level counts.
        return extraWordProgressInfo.extraWordRecords.Exists(x => StringUtil.IsEqualToIgnoreCase(x.word, word));
	}

    public static bool ReceiveExtraWords(int count)
    {
        // FindAll keeps insertion order, so the oldest unrewarded words are marked first. Example:
        // with 12 unrewarded words and count 10, the first 10 are marked, 2 remain, and
        // rewardedCount goes from 0 to 1.
        List<ExtraWordRecord> words = extraWordProgressInfo.extraWordRecords.FindAll(x => x.rewarded == false);
        if (words.Count >= count)
        {
            for (int i = 0; i < count; i++)
            {
                words[i].rewarded = true;
            }

            extraWordProgressInfo.rewardedCount++;
            SaveExtraWords();
            return true;
        }
        else
        {
            return false;
        }
    }
		
    /// <summary>
    /// Save failures are caught and dropped, and the in-memory changes stay in place either way.
    /// </summary>
    private static void SaveExtraWords()
    {
        try
        {
            CacheUtil.Save(extraWordProgressInfo, "extwordpgr.dat");    
        }
        catch (Exception)
        {

        }
    }

    public static int GetAllUnRewardedExtraWordsCount()
    { 
        List<ExtraWordRecord> words = extraWordProgressInfo.extraWordRecords.FindAll(x => x.rewarded == false);
        return words.Count;
    }

    public static int GetCanRewardCount()
    {
        // Example: after 2 claims, the next claim needs 20 words and GetExtraWordBonus gives 45.
        return 10 + 5 * extraWordProgressInfo.rewardedCount;
    }

    public static int GetExtraWordBonus()
    { 
        return 25 + 10 * extraWordProgressInfo.rewardedCount;
    }
}
