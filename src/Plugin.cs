/*
 * Hooks main-menu setup so that, once the other plugin has added its Quick Connect button, that
 * button joins the menu's button array and its up/down navigation links. Awake stores the instance
 * that the logging helpers use and applies every Harmony patch in the assembly, and the SetupGui
 * postfix then calls Link. Link reads two private FejdStartup fields by reflection and copies
 * selection visuals from another menu button. It then finds the row directly above Quick Connect
 * by vertical position, inserts the button after that row in a new array, and rewires explicit
 * links on it and its neighbours.
 */
using BepInEx;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RememberServerPasswordGamepadFix
{
    [BepInPlugin(Guid, Name, Version)]
    [BepInDependency(TargetGuid, BepInDependency.DependencyFlags.HardDependency)]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "ralrara.valheim.rememberserverpassword.gamepadfix";
        public const string Name = "RememberServerPassword Gamepad Fix";
        public const string Version = "0.1.0";
        /// <summary>
        /// GUID of the plugin this one depends on and patches after; it must match that plugin's
        /// own GUID.
        /// </summary>
        internal const string TargetGuid = "magicorp.valheim.rememberserverpassword";

        /// <summary>
        /// Set in Awake; Log and Warn dereference it, so they rely on Awake having run first.
        /// </summary>
        internal static Plugin Instance;

        void Awake()
        {
            Instance = this;
            new Harmony(Guid).PatchAll();
        }

        internal static void Log(string message) =>
            Instance.Logger.LogInfo(message);

        internal static void Warn(string message) =>
            Instance.Logger.LogWarning(message);
    }

    // Runs after RememberServerPassword's FejdStartup.SetupGui patch, so its
    // Quick Connect row already exists when it is linked into the menu.
    [HarmonyPatch(typeof(FejdStartup), nameof(FejdStartup.SetupGui))]
    [HarmonyAfter(Plugin.TargetGuid)]
    static class SetupGuiPatch
    {
        static void Postfix(FejdStartup __instance) =>
            QuickConnectNavigation.Link(__instance);
    }

    static class QuickConnectNavigation
    {
        // Exact object name used by RememberServerPassword; do not rename.
        const string QuickConnectObjectName = "MagiCorp_RememberServerPassword_QuickConnect";

        internal static void Link(FejdStartup startup)
        {
            try
            {
                object list = AccessTools.Field(typeof(FejdStartup), "m_menuList")
                    ?.GetValue(startup);
                object buttons = AccessTools.Field(typeof(FejdStartup), "m_menuButtons")
                    ?.GetValue(startup);
                // Returns quietly when either field is missing or of an unexpected type, or when
                // the menu root is null or destroyed.
                if (!(list is GameObject root) || root == null || !(buttons is Button[] menuButtons))
                    return;

                Button quick = null;
                // Inactive children are searched too; if several objects match the name, the last
                // one found wins.
                foreach (var candidate in root.GetComponentsInChildren<Button>(true))
                    if (candidate.gameObject.name == QuickConnectObjectName)
                        quick = candidate;
                if (quick == null)
                    return; // Mod absent, disabled, or its layout changed.

                // The first non-null button other than Quick Connect supplies the styling.
                var reference = Array.Find(
                    menuButtons,
                    b => b != null && b != quick);
                if (reference != null)
                    CopySelectionVisuals(reference, quick);

                // Visuals are copied even when navigation is skipped here; a button already in the
                // array is not inserted again, so repeated SetupGui calls don't duplicate it.
                if (!quick.gameObject.activeSelf ||
                    !quick.interactable || Array.IndexOf(menuButtons, quick) >= 0)
                    return;

                var quickPosition = quick.transform.position;
                var insertAfter = -1;
                // Find the row directly above Quick Connect from row geometry
                // instead of assuming authored button order.
                for (var i = 0; i < menuButtons.Length; ++i)
                {
                    if (menuButtons[i] == null)
                        continue;
                    var position = menuButtons[i].transform.position;
                    // Only buttons strictly above Quick Connect count, and the lowest of them
                    // wins. Example: rows at y=300, 200 and 100 with Quick Connect at 150 pick the
                    // row at 200.
                    if (position.y <= quickPosition.y)
                        continue;
                    if (insertAfter < 0 || position.y <
                        menuButtons[insertAfter].transform.position.y)
                    {
                        insertAfter = i;
                    }
                }

                // insertAfter stays -1 when no row is above, so Quick Connect goes to index 0 and
                // gets no up link.
                var keyboardUp = insertAfter >= 0 ? menuButtons[insertAfter] : null;

                var ordered = new List<Button>(menuButtons);
                ordered.Insert(insertAfter + 1, quick);
                // A new array is written back, while menuButtons still refers to the old one.
                AccessTools.Field(typeof(FejdStartup), "m_menuButtons")
                    .SetValue(startup, ordered.ToArray());

                // Navigation is a struct, so it is edited as a copy and assigned back; upper and
                // lower follow the same pattern.
                var navigation = quick.navigation;
                if (navigation.mode == Navigation.Mode.Explicit)
                {
                    // With a row above, the new down target is whatever that row pointed down to;
                    // otherwise it is the button that now follows Quick Connect in the list.
                    var keyboardDown = keyboardUp != null
                        ? keyboardUp.navigation.selectOnDown
                        : (insertAfter + 2 < ordered.Count
                            ? ordered[insertAfter + 2]
                            : null);

                    navigation.selectOnUp = keyboardUp;
                    navigation.selectOnDown = keyboardDown;
                    quick.navigation = navigation;

                    if (keyboardUp != null)
                    {
                        var upper = keyboardUp.navigation;
                        upper.selectOnDown = quick;
                        keyboardUp.navigation = upper;
                    }

                    // The lower row's up link is redirected only if it pointed at the row above,
                    // so other custom links stay untouched.
                    if (keyboardDown != null &&
                        keyboardDown.navigation.selectOnUp == keyboardUp)
                    {
                        var lower = keyboardDown.navigation;
                        lower.selectOnUp = quick;
                        keyboardDown.navigation = lower;
                    }
                }

                Plugin.Log(
                    $"Linked Quick Connect into menu navigation: mode={navigation.mode}, " +
                    $"up={Name(navigation.selectOnUp)}, down={Name(navigation.selectOnDown)}, " +
                    $"keyboardIndex={insertAfter + 1}");
            }
            catch (Exception ex)
            {
                // The exception is logged rather than rethrown, so a layout mismatch does not
                // abort menu setup.
                Plugin.Warn("Could not link Quick Connect navigation: " + ex.Message);
            }
        }

        static void CopySelectionVisuals(Button reference, Button quick)
        {
            // Clone the native state/colour description so Quick Connect is
            // equally visible while selected.
            var triggers = reference.animationTriggers;
            quick.animationTriggers = new AnimationTriggers
            {
                normalTrigger = triggers.normalTrigger,
                highlightedTrigger = triggers.highlightedTrigger,
                pressedTrigger = triggers.pressedTrigger,
                selectedTrigger = triggers.selectedTrigger,
                disabledTrigger = triggers.disabledTrigger
            };
            quick.transition = reference.transition;
            quick.colors = reference.colors;
            quick.spriteState = reference.spriteState;
        }

        static string Name(Component c) => c == null ? "<none>" : c.gameObject.name;
    }
}
