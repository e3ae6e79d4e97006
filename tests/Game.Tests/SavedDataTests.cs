/*
 * Checks UserData, StageMgr and TutorialMgr on an empty data folder inside the test process. The
 * static constructor must set the folder before the managers are created so that their first load
 * finds nothing.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// UserData's saved data, in this process: the only test here that touches PlayerPrefs and the
/// managers' statics.
/// </summary>
public class SavedDataTests
{
    static SavedDataTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Host.NewDataDir());
        Scenes.Managers();
    }

    [Fact]
    public void FirstRunDefaultsThenOnlyALowerTimeAndTheOptionInPlace()
    {
        UserData u = UserData.GetInstance;

        Assert.False(u.EnableFile());
        Assert.Equal(1, u.GetOptionData("SE"));
        Assert.Equal(1, u.GetOptionData("BGM"));
        Assert.Equal(1, u.GetOptionData("Camera"));
        Assert.Equal(5999.99f, u.BestScore("stage3"));
        Assert.Equal(StageMgr.STATE.UNLOCK, StageMgr.GetInstance.GetState(0));
        Assert.Equal(StageMgr.STATE.LOCK, StageMgr.GetInstance.GetState(1));
        Assert.True(TutorialMgr.GetInstance.Tutorial);

        u.SaveBestScore("stage1", 80.5f);
        u.SaveBestScore("stage1", 90f);
        u.UpdateBestScore("stage1", 85f);
        // Both 90 and 85 are higher than 80.5, so neither replaces it; 70 is lower and does.
        Assert.Equal(80.5f, u.BestScore("stage1"));
        u.UpdateBestScore("stage1", 70f);
        Assert.Equal(70f, u.BestScore("stage1"));

        u.SetOptionData("BGM", 0);
        Assert.Equal(0, u.GetOptionData("BGM"));
        // The option string keeps its key order and changes only the one value in place.
        Assert.Equal("SE=1\nBGM=0\nCamera=1\n", PlayerPrefs.GetString("optionData"));

        u.SaveUserId(7);
        u.SaveUserId(9);
        Assert.True(u.EnableFile());
        // The second SaveUserId leaves the first id, 7, in place.
        Assert.Equal("7", PlayerPrefs.GetString(UserData.FILE_ID));
    }

    [Fact]
    public void RankingRowsAreTheLinesOfTheirStageAndEmptyPastTheLast()
    {
        UserData u = UserData.GetInstance;
        // Stage index 0 is read back as stage1. Each newline-ended line is one row, and a row past
        // the last or a stage with empty data gives an empty string.
        u.SetRankingData("2,Hanako,70.25\n1,Taro,80.5\n", 0);
        u.SetRankingData(string.Empty, 1);
        Assert.Equal("2,Hanako,70.25", u.GetRankingData("stage1", 0));
        Assert.Equal("1,Taro,80.5", u.GetRankingData("stage1", 1));
        Assert.Equal(string.Empty, u.GetRankingData("stage1", 2));
        Assert.Equal(string.Empty, u.GetRankingData("stage2", 0));
    }
}
