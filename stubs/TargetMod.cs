// Stand-in for the target mod: its SetupGui postfix adds the Quick Connect row, nothing more.
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace TargetModStandIn
{
    public static class TargetMod
    {
        public const string Guid = "magicorp.valheim.rememberserverpassword";
        public const string QuickConnectObjectName = "MagiCorp_RememberServerPassword_QuickConnect";

        // Height of the row, set by the caller.
        public static float RowHeight;

        // What the mod loader does when it loads the target mod.
        public static void Load() =>
            new Harmony(Guid).Patch(
                AccessTools.Method(typeof(FejdStartup), nameof(FejdStartup.SetupGui)),
                postfix: new HarmonyMethod(typeof(TargetMod), nameof(Postfix)));

        static void Postfix(FejdStartup __instance)
        {
            var row = new GameObject(QuickConnectObjectName);
            row.transform.SetParent(__instance.m_menuList.transform);
            row.transform.position.y = RowHeight;
            row.AddComponent<Button>().navigation.mode = Navigation.Mode.Explicit;
        }
    }
}
