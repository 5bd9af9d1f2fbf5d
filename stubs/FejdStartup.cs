// Stand-in for the game's start menu, which the plug-in and the target mod patch.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class FejdStartup : MonoBehaviour
{
    public GameObject m_menuList;
    public Button[] m_menuButtons;

    // The caller builds the menu. Never inlined, so the patches on it always run.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupGui()
    {
    }
}
