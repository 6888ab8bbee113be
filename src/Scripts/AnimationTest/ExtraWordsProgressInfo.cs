/*
 * Serializable records of the extra words found in each level, each with a rewarded flag, plus a
 * running count of rewarded words.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExtraWordsProgressInfo {
    public List<ExtraWordRecord> extraWordRecords;

    public int rewardedCount;
}

[Serializable]
public class ExtraWordRecord {
    public int level;

    public string word;

    public bool rewarded;
}
