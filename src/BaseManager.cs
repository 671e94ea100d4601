/*
 * Declares an empty MonoBehaviour class with no fields or methods.
 */
using UnityEngine;
using RennoTro;
using Tangent;
using static ZenvoMex.HttpNetwork;
using UnityEngine.SceneManagement;

public class BaseManager : MonoBehaviour
{
}
