using UnityEngine;
using RennoTro;
using Tangent;
using Tangent.MiniJSON;
using ZenvoMex.HttpNetwork;
using ZenvoMex.Collections.Generic;
using ZenvoMex.AudioSystem.VGM65;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no members of its own; any behaviour comes only from MonoBehaviour.
/// </summary>
public class BaseManager : MonoBehaviour
{
}
