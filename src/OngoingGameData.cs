/*
 * Holds the state of one game run and works out its final score. The score, coin, experience,
 * distance and milestone counters are each stored XOR-masked in one slot of a ten-element array.
 * The mask and the slot are picked at random when the object is built, so every read and write of
 * a counter goes through SecureData. TotalScore adds to Score a level bonus taken from PlayerData
 * and an HP bonus read from the live in-game stage and battle manager, so those objects must exist
 * whenever TotalScore is read.
 */
using RennoTro;
using System;
using System.Collections.Generic;
using Tangent;
using ZenvoMex;
using UnityEngine;

[Serializable]
public class OngoingGameData
{
    [Serializable]
    public class ItemInfo
    {
        public long u;
        public int i;
        public int n;
    }

    public int userID = -1;
    public bool IsValid;
    public long PlayCode;
    public string DateNameOfDB;

    /// <summary>
    /// The counter properties below read and write only index SecureBufferKey of each buffer; the
    /// other slots stay zero.
    /// </summary>
    private long[] scorebuffer = new long[10];
    private int[] coinbuffer = new int[10];
    private int[] playerexpbuffer = new int[10];
    private int[] characterexpbuffer = new int[10];
    private int[] scoredistancebuffer = new int[10];
    private int[] distancebuffer = new int[10];
    private int[] milestonebuffer = new int[10];

    public long MyBestScore;
    public float PlayTime;
    public long ApplyActiveSkillScore;
    public Dictionary<int, ItemInfo> listGainingItem = new Dictionary<int, ItemInfo>();
    public Dictionary<int, ItemInfo> listUsedItemWhileRunning = new Dictionary<int, ItemInfo>();
    public List<UserBehavior> listUserBehaviorOfGainingItem = new List<UserBehavior>();
    public DateTime StartSaveTime;

	public bool isClearEpisode = false;

    /// <summary>
    /// Securekey is the XOR mask and SecureBufferKey picks the slot; the constructor sets both
    /// once, and they don't change after that.
    /// </summary>
    private int Securekey;
    private int SecureBufferKey;

    /// <summary>
    /// Field initializers have already allocated the buffers here, so the keys only need to be set
    /// before any counter property is touched.
    /// </summary>
    public OngoingGameData()
    {
        MakeSecureKey();
        MakeSecureBufferKey();
    }
    public long Score
    {
        get
        {
            // A zero slot decodes to Securekey, so an unset slot reads back as 0; Securekey is
            // negative, so no stored value equals it.
            if (SecureData(scorebuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(scorebuffer[SecureBufferKey]);
        }
        set
        {
            scorebuffer[SecureBufferKey] = SecureData(value);
        }
    }


    public int Coin
    {
        get
        {
            if (SecureData(coinbuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(coinbuffer[SecureBufferKey]);
        }
        set
        {
            coinbuffer[SecureBufferKey] = SecureData(value);
        }
    }

    public int playerExp
    {
        get
        {
            if (SecureData(playerexpbuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(playerexpbuffer[SecureBufferKey]);
        }
        set
        {
            playerexpbuffer[SecureBufferKey] = SecureData(value);
        }
    }
    public int characterExp
    {
        get
        {
            if (SecureData(characterexpbuffer[SecureBufferKey]) == Securekey){
                return 0;
            }
            return SecureData(characterexpbuffer[SecureBufferKey]);
        }
        set
        {
            characterexpbuffer[SecureBufferKey] = SecureData(value);
        }
    }

    public int scoreDistance
    {
        get
        {
            if (SecureData(scoredistancebuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(scoredistancebuffer[SecureBufferKey]);
        }
        set
        {
            scoredistancebuffer[SecureBufferKey] = SecureData(value);
        }
    }

    public int distance
    {
        get
        {
            if (SecureData(distancebuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(distancebuffer[SecureBufferKey]);
        }
        set
        {
            distancebuffer[SecureBufferKey] = SecureData(value);
        }
    }

    public int MileStone
    {
        get
        {
            if (SecureData(milestonebuffer[SecureBufferKey]) == Securekey)
                return 0;

            return SecureData(milestonebuffer[SecureBufferKey]);
        }
        set
        {
            milestonebuffer[SecureBufferKey] = SecureData(value);
        }
    }

	/// <summary>
	/// For PlayerLevel 11 the rate is about 0.10, so a Score of 5000 gives a bonus of 500; the cast
	/// to long truncates any fraction.
	/// </summary>
	public long levelBonus
	{
		get
		{
			float rate = ZenvoMex.Utils.RoundValue((PlayerData.instance.PlayerLevel - 1) * 0.01f,2);
			long bonus = (long)((float)Score * rate);
			return bonus;
		}
	}

    public long HpBonus
    {
        get
        {
            float score = 0;

            // If the stage object has no StageInGame component, one is added so the character list
            // can still be read.
            GameObject stageobj = StageMgr.instance.GetStageObj("StageInGame");
            StageInGame ingame = stageobj.GetComponent<StageInGame>();
            if (null == ingame)
                ingame = stageobj.AddComponent<StageInGame>();

            List<ListItemInGameSwitch> list = ingame.m_Characterlist.GetList();
            for (int i = 0; i < list.Count; i++)
            {
                score += list[i].GetHp();    
            }

			ATBattleManager ATBm = (ATBattleManager)Tangent.Game.BattleManager.Instance;
			TomRunnerController tomrunnerController = ATBm.GetMain();
			if(null != tomrunnerController)
			{
				score += ATBm.GetMain().GetHP();
				// The HP total is scaled by ResultHPScoreBase plus ResultHPScoreEpisode for each
				// episode ID; for example, base 2 and per-episode 0.5 on episode 3 give 3.5 times
				// the HP.
				score = score * (ConfigTableMgr.instance.GetConfigData("ResultHPScoreBase") + (ConfigTableMgr.instance.GetConfigData("ResultHPScoreEpisode") * PlayerData.instance.CurEpisodeID));
			}

            // Any HP bonus is dropped unless OngoingGameDataMgr reports that the episode is
            // cleared.
            if(!OngoingGameDataMgr.instance.GetClearEpisode())
                score = 0;

            return (long)score;
        }
	}

	public long TotalScore
	{
		get
		{
			// Every read rebuilds both bonuses from live game objects, so the result can change
			// while a run is in progress.
			return Score + levelBonus + HpBonus;
		}
	}

    /// <summary>
    /// Key lies in -999..-1, below every value that the run tracks.
    /// </summary>
    private void MakeSecureKey()
    {
        System.Random rnd = new System.Random();
        Securekey = rnd.Next(-999, 0);
    }
    private void MakeSecureBufferKey()
    {
        System.Random rnd = new System.Random();
        SecureBufferKey = rnd.Next(0, 10);
    }
    /// <summary>
    /// XOR undoes itself, so the same call both encodes and decodes; with key -5, the value 7 is
    /// stored as -4, and -4 ^ -5 gives back 7.
    /// </summary>
    private int SecureData(int data)
    {
        return data ^ Securekey;
    }

    /// <summary>
    /// The int key is sign-extended to long, so because the key is negative, every high bit of a
    /// long score gets flipped as well.
    /// </summary>
    private long SecureData(long data)
    {
        return data ^ Securekey;
    }
}
