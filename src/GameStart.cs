using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UpdateHelper;

public class GameStart : MonoBehaviour
{
    GameObject uiCanvas;

    /// <summary>
    /// Awake does no work, so attaching this component changes nothing.
    /// </summary>
    private void Awake()
    {

    }

}
