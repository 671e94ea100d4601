/*
 * Plays a box-opening effect for each distinct reward-box grade earned in a game result, one grade
 * at a time. After each effect it lists the items that grade's boxes held. OnPopupOpened reads the
 * result, and SetReswardInfo groups box contents by grade into RewardItem and RewardCount and
 * builds the sorted GradeList. PlayEffect then starts the effect for GradeList[PlayId], and
 * SetResultReward runs four seconds later, or at once when a touch skips the effect, and enables
 * confirm. Each confirm runs PlayEndAnimation, which advances PlayId and either plays the next
 * grade or closes the popup. init must run first so the box and animator lists are filled.
 */
using static CustomNetwork;
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// 게임 결과 상자 갯수만큼 연출되는 팝업
public class StagePopupResultBoxOpen : Stage, IPointerDownHandler
{
    #region Variables

    public Text sp_txt_BtnTitle { get; set; } 
    public GameObject sp_obj_Holder { get; set; }
    public GameObject sp_obj_ResultBox01 { get; set; }
    public GameObject sp_obj_ResultBox02 { get; set; }
    public GameObject sp_obj_ResultBox03 { get; set; }
    public GameObject sp_obj_ResultBox04 { get; set; }
    public GameObject sp_obj_MainView { get; set; }
    public Button sp_btn_ConfirmBtn { get; set; }   

    /// <summary>
    /// Game result read when the popup opens; its getrewardrandomboxs entries describe each box
    /// earned.
    /// </summary>
    private CustomNetwork.GAMERESULT ResultInfo;
    private ListItemManager<ListItemResultRewardItem> m_RewardItemList = new ListItemManager<ListItemResultRewardItem>();
    private List<GameObject> m_BoxObj = new List<GameObject>();
    /// <summary>
    /// Item ids and counts for the grade being shown. PlayEffect points these at the same list
    /// objects stored in RewardItem and RewardCount.
    /// </summary>
    private List<int> ItemIdList;
    private List<int> ItemCountList;
    /// <summary>
    /// Distinct box grades to show, sorted ascending. PlayId indexes into this list, and each grade
    /// in turn indexes m_BoxObj and m_BoxAnimList.
    /// </summary>
    private List<int> GradeList = new List<int>();    
    /// <summary>
    /// Per-grade item ids and counts; every box of a grade appends to the same lists.
    /// </summary>
    private Dictionary<int, List<int>> RewardItem = new Dictionary<int, List<int>>();
    private Dictionary<int, List<int>> RewardCount = new Dictionary<int, List<int>>();
    private List<GameObject> BoxEffectObj = new List<GameObject>();
    private List<Animator> m_BoxAnimList = new List<Animator>();
    /// <summary>
    /// Position in GradeList of the grade currently shown.
    /// </summary>
    private int PlayId;

    private Animator ViewAnim;
    /// <summary>
    /// Effect objects created on the first opening and reused on later ones.
    /// </summary>
    private GameObject BoxEffect, WhilteEffect;
    #endregion
 
    public override void init()
    {
        UIListInit();
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11210);
    }

    //팝업을 Open 해준다.
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        if (hash.ContainsKey("CustomNetworkResultInfo"))
        {
            ResultInfo = (CustomNetwork.GAMERESULT)hash["CustomNetworkResultInfo"];
        }
        List<int> CommonbundleIdList = null;
        if (hash.ContainsKey("GainItemIdList"))
        {
            CommonbundleIdList = hash["GainItemIdList"] as List<int>;
        }        
        // GradeList must hold at least one grade after this call, since its first entry is played
        // right away.
        SetReswardInfo(CommonbundleIdList);        
        PlayEffect(GradeList[PlayId]);
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }
    #region Touch Event

    /// <summary>
    /// 터치 해줄시 효과를 스킵한다.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        // The skip acts only while the gacha effect is running. It hides every effect object and
        // cancels the pending delayed call, so SetResultReward runs once, now.
        if(MonoSingleton<PlayerData>.instance.IsAnimationing() == true)
        {
            MonoSingleton<PlayerData>.instance.StopGachaEffect();

            BoxEffect.SetActive(false);
            WhilteEffect.SetActive(false);
            for(int i = 0; i < BoxEffectObj.Count; i++)
            {
                BoxEffectObj[i].SetActive(false);
            }
            CancelInvoke("SetResultReward");
            SetResultReward();
        }
    }
    #endregion

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);        
        switch (go.name)
        {                
            case "sp_btn_ConfirmBtn":
                // The callback answers "No" on every confirm, once per grade, without waiting for
                // the out animation.
                StartCoroutine(PlayEndAnimation());
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }


    #region Private Method

    /// <summary>
    /// UI List 초기화
    /// </summary>
    void UIListInit()
    {
       
        // Box and animator lists are filled in grade order, so grade 0 maps to box 01 and grade 3
        // to box 04.
        m_BoxObj.Add(sp_obj_ResultBox01);
        m_BoxObj.Add(sp_obj_ResultBox02);
        m_BoxObj.Add(sp_obj_ResultBox03);
        m_BoxObj.Add(sp_obj_ResultBox04);
        ViewAnim = sp_obj_MainView.GetComponent<Animator>();
        m_BoxAnimList.Add(sp_obj_ResultBox01.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox02.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox03.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox04.GetComponent<Animator>());
    }

    void SetResultReward()
    {   
        if (PlayId < m_BoxObj.Count)
        {
            // The shown grade selects which of the four boxes to activate.
            m_BoxObj[GradeList[PlayId]].SetActive(true);
            sp_obj_MainView.SetActive(true);
        }
        List<int> TempItemIdList = new List<int>();
        List<int> TempItemCountList = new List<int>();
        // Duplicate ids are merged by summing their counts; for example, ids [5, 7, 5] with counts
        // [1, 2, 3] become [5, 7] with [4, 2].
        for (int j = 0; ItemIdList != null && j < ItemIdList.Count; j++)
        {
            if (TempItemIdList.Contains(ItemIdList[j]))
            {
                int index = TempItemIdList.FindIndex(item => item == ItemIdList[j]);
                TempItemCountList[index] += ItemCountList[j];
            }
            else
            {
                TempItemIdList.Add(ItemIdList[j]);
                TempItemCountList.Add(ItemCountList[j]);
            }
        }      
        for (int i = 0; i < TempItemIdList.Count; i++)
        {
            // List items are created only when the merged list is longer than any earlier one, and
            // items past the merged count are hidden below.
            if (m_RewardItemList.GetList().Count <= i)
            {
                m_RewardItemList.Add(sp_obj_Holder, "ListItemResultRewardItem");
            }
            ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TempItemIdList[i]);
            m_RewardItemList.GetList()[i].SetInfo(itemInfo, TempItemCountList[i]);
        }
        for (int i = TempItemIdList.Count; i < m_RewardItemList.GetList().Count; i++)
        {
            m_RewardItemList.GetList()[i].gameObject.SetActive(false);
        }
        // Confirm stays disabled from PlayEffect until the rewards are on screen.
        sp_btn_ConfirmBtn.interactable = true;
    }

    /// <summary>
    /// Appends every non-zero entry of temp to listtemp and returns the same list; for example, [3,
    /// 0, 9] adds 3 and 9. Ids and counts are filtered separately, so they stay paired only where
    /// their zeros line up.
    /// </summary>
    List<int> ConvertList(List<int> listtemp, int[] temp)
    {
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i] != 0)
            {
                listtemp.Add(temp[i]);
            }
        }
        return listtemp;
    }

    /// <summary>
    /// Records a treasure-collection quest step for each id whose item type is Treasure, using the
    /// count at the same index of the unfiltered arrays.
    /// </summary>
    void GetTreasureItemid(int[] temp,int[] count)
    {
        for(int i = 0; i < temp.Length; i++)
        {
            ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(temp[i]);
            if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
            {
                MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Treasures, count[i], itemInfo.ItemId);
            }
        }
    }

    void SetReswardInfo(List<int>  gainItemId)
    {
        // ItemIdList stays null until a grade with rewards has been played, so this clearing is
        // skipped on the first opening. Because it is the same list object as that grade's entry
        // in RewardItem, clearing it also empties those stored ids.
        if (ItemIdList != null)
        {
            ItemIdList.Clear();
            ItemCountList.Clear();
            RewardItem.Clear();
            RewardCount.Clear();
            GradeList.Clear();
        }
        if(BoxEffect == null)
        {            
            BoxEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box_ingame", new Vector3(1.0f, 14.6f, 0.0f), new Vector3(5.0f, 5.0f, 5.0f));
            WhilteEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_white_out_ingame", new Vector3(0.0f,9.7f,0.0f), Vector3.one);
        }
        // MysteryBox item definitions, used below to turn gained item ids into box grades.
        List<ItemInfo> info = MonoSingleton<ItemTableMgr>.instance.GetItemInfoListByInGameItemType(TomInGameObject.TYPE.MysteryBox);
        for (int i = 0; i < ResultInfo.getrewardrandomboxs.Length; i++)
        {                     
            // Each box's g field names the box item, and that item's grade is the key that groups
            // the box's contents.
            ItemInfo iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(int.Parse(ResultInfo.getrewardrandomboxs[i].g));
            int id = GradeList.FindIndex(item => item == iteminfo.Grade);            
            int[] itemcomponentid = ZenvoMex.Utils.ConvertToIntList(ResultInfo.getrewardrandomboxs[i].i);
            int[] itemcount = ZenvoMex.Utils.ConvertToIntList(ResultInfo.getrewardrandomboxs[i].c);
            List<int> tempTemID = new List<int>();
            List<int> tempTemCount = new List<int>();
            if (!RewardItem.ContainsKey(iteminfo.Grade))
            {
                RewardItem.Add(iteminfo.Grade, ConvertList(tempTemID, itemcomponentid));
                RewardCount.Add(iteminfo.Grade, ConvertList(tempTemCount, itemcount));
            }
            else
            {
                ConvertList(RewardItem[iteminfo.Grade], itemcomponentid);
                ConvertList(RewardCount[iteminfo.Grade], itemcount);
            }
            GetTreasureItemid(itemcomponentid, itemcount);

        }
        // Only gained ids that match a MysteryBox item add a grade, and each grade is added once.
        if (gainItemId != null)
        {
            for (int i = 0; i < info.Count; i++)
            {
                int id = gainItemId.FindIndex(item => item == info[i].ItemId);
                if (id > -1 && GradeList.FindIndex(item => item == info[i].Grade) == -1)
                {
                    GradeList.Add(info[i].Grade);
                }
            }
        }
        // Grades are distinct, so the comparer never has to return 0 and the list ends up
        // ascending.
        GradeList.Sort((a, b) => (a < b) ? -1 : 1);
        PlayId = 0;
    }

    void PlayEffect(int Id)
    {
        BoxEffectObj.Clear();
        sp_btn_ConfirmBtn.interactable = false;
        // Effect child names end in the grade plus one; for example, grade 0 finds
        // "UI_box_basic_up1".
        GameObject up = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy003/UI_box_basic_up" + (Id + 1)).gameObject;
        GameObject GlowUp = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy008/UI_box_basic_gold" + (Id + 1)).gameObject;
        GameObject skull = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy004/UI_box_basic_skull" + (Id + 1)).gameObject;
        GameObject HandleUp = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy005/UI_box_basic_handle" + (Id + 1)).gameObject;
        GameObject HandleRight = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy006/UI_box_basic_skull_R" + (Id + 1)).gameObject;
        GameObject HandleLeft = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy007/UI_box_basic_skull_L" + (Id + 1)).gameObject;
        GameObject HandleDown = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/UI_box_basic_down" + (Id + 1)).gameObject;

        //Effect Setactive를 true로 설정 위해 받아놓는 부분
        BoxEffectObj.Add(up);
        BoxEffectObj.Add(skull);
        BoxEffectObj.Add(HandleUp);
        BoxEffectObj.Add(HandleRight);
        BoxEffectObj.Add(HandleLeft);
        BoxEffectObj.Add(GlowUp);
        BoxEffectObj.Add(HandleDown);
        for(int i = 0; i < BoxEffectObj.Count; i++)
        {
            BoxEffectObj[i].SetActive(true);
        }
 
        // The gacha effect runs only for a grade with stored rewards, but SetResultReward is
        // scheduled either way.
        if (RewardItem.ContainsKey(Id))
        {
            ItemIdList = RewardItem[Id];
            ItemCountList = RewardCount[Id];           
            MonoSingleton<PlayerData>.instance.GachaEffectStart(BoxEffect, WhilteEffect, null, Id, null, BoxEffectObj, false);
        }
        Invoke("SetResultReward", 4.0f);
    }

    IEnumerator PlayEndAnimation()
    {
        sp_btn_ConfirmBtn.interactable = false;
        string AnimName = "ResultBox";
        // Grade 0 plays "ResultBox_out", and grade 2 plays "ResultBox3_out".
        if(GradeList[PlayId] != 0)
        {
            AnimName += (GradeList[PlayId] + 1).ToString();
        }
        AnimName += "_out";
        m_BoxAnimList[GradeList[PlayId]].Play(AnimName);
        ViewAnim.Play("ResultBoxPopUp_ani_out");
        // Waits for the length of the view animator's current state before hiding the box and
        // view.
        yield return new WaitForSeconds(ViewAnim.GetCurrentAnimatorStateInfo(0).length);
        m_BoxAnimList[GradeList[PlayId]].gameObject.SetActive(false);
        sp_obj_MainView.SetActive(false);
        PlayId++;        
        // After the last grade, the gacha end flag is set and the popup closes without another
        // callback call.
        if (PlayId == GradeList.Count)
        {
            MonoSingleton<PlayerData>.instance.IsEndGachaEffect = true;
            StageMgr.instance.CloseCurPopup(false, true);
        }
        else
        {            
            PlayEffect(GradeList[PlayId]);
        }
    }
    #endregion
}
