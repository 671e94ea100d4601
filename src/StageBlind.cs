/*
 * A stage subclass with an empty constructor and no members.
 */
using UnityEngine;
using RennoTro;

using DG.Tweening;
using ZenvoMex;
using UnityEngine.Purchasing;

public class StageBlind : RennoTro.Stage
{
    public StageBlind()
    {

    }
}
