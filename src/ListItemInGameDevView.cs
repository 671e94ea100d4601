/*
 * Shows a debug panel with a runner's stats and per-input counts. SetDevView rebuilds the text
 * from the runner's getters and the battle manager's input counters, but only while the panel
 * object is active. SetOpen and the hide button toggle that object. Activation always closes the
 * panel, so it must be reopened before SetDevView writes anything again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;
using RennoTro;

public class ListItemInGameDevView : ListItem
{
    public GameObject sp_obj_DevView { get; set; }
    public Image sp_img_bg { get; set; }
    public Text sp_txt_devview { get; set; }

    public override void OnListItemActivated()
    {
        SetOpen(false);
    }

    public void SetDevView(TomRunnerController runner)
    {
        if(!sp_obj_DevView.activeSelf)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Hp : {0}\n", runner.GetHP());
        sb.AppendFormat("CurrentSpeed : {0}\n", runner.GetCurrentSpeed());
        sb.AppendFormat("MaxHp : {0}\n", runner.GetMaxHP());        
        sb.AppendFormat("Atk : {0}\n", runner.GetAttack());
        sb.AppendFormat("Def : {0}\n", runner.GetDefense());
        sb.AppendFormat("Speed : {0}\n", runner.GetSpeed());
        sb.AppendFormat("CritialChance : {0}\n", runner.GetCriticalChance());
        sb.AppendFormat("HpReduce : {0}\n", runner.GetReduceHP());

        // The cast assumes the current battle manager instance is an ATBattleManager; any other
        // type throws InvalidCastException here.
        var battleManager = (ATBattleManager)Tangent.Game.BattleManager.Instance;
        var arrCount = battleManager.GetInputCount();
        for(int i=0;i<arrCount.Length;++i)
        {
            // Each array index is cast to the input-type enum so the line shows its member name.
            // An index with no matching member prints as the bare number.
            sb.AppendFormat("{0} : {1}\n", (TomInGameInputManager.InputType)i, arrCount[i]);
        }

        sp_txt_devview.text = sb.ToString();
    }

    public void SetOpen(bool active)
    {
        sp_obj_DevView.SetActive(active);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        switch(go.name)
        {
            case "sp_btn_hide":
                sp_obj_DevView.SetActive(!sp_obj_DevView.activeSelf);
            break;
        }
    }
}
