/*
 * Exercises the plug-in's patch on FejdStartup.SetupGui against menus built from stub rows. The
 * patch is expected to insert a row carrying the target mod's quick connect name into
 * m_menuButtons by height, link it to its explicit neighbours, and copy the first row's look onto
 * it. If linking fails, it logs a warning instead. The static constructor loads the plug-in once
 * with console output captured in Log. Each test builds a fresh menu with Menu, adds the quick row
 * with Row, then reads back order and log through the SetupGui helper.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using RememberServerPasswordGamepadFix;
using TargetModStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // One class, so no two tests share the patches and the console at once.
    public class QuickConnectNavigationTests
    {
        /// <summary>
        /// Any row given this name is what the plug-in looks for and inserts.
        /// </summary>
        const string Quick = TargetMod.QuickConnectObjectName;
        static readonly StringWriter Log = new StringWriter();

        // As the mod loader does, once: Awake applies the plug-in's patches.
        static QuickConnectNavigationTests()
        {
            // Redirected before the plug-in is added, so anything it writes, from Awake on, lands
            // in Log.
            Console.SetOut(Log);
            new GameObject("Loader").AddComponent<Plugin>();
        }

        // Rows at 300, 250 and 150, named by height, with explicit links to their neighbours.
        static Button[] Menu(out FejdStartup startup)
        {
            startup = new GameObject("Menu").AddComponent<FejdStartup>();
            startup.m_menuList = new GameObject("List");
            var menu = startup;
            // The copy into menu is needed because a lambda cannot capture an out parameter; each
            // height also becomes the row's name, giving rows "300", "250" and "150".
            var rows = startup.m_menuButtons = new[] { 300, 250, 150 }.Select(h => Row(menu, "" + h, h)).ToArray();
            // Links only the pairs 0–1 and 1–2, so the top row's up link and the bottom row's down
            // link stay null.
            for (var i = 0; i < 2; ++i)
            {
                rows[i].navigation.selectOnDown = rows[i + 1];
                rows[i + 1].navigation.selectOnUp = rows[i];
            }
            return rows;
        }

        static Button Row(FejdStartup startup, string name, float height)
        {
            var row = new GameObject(name);
            row.transform.SetParent(startup.m_menuList.transform);
            // The plug-in places the row by this height, e.g. 200 falls between 250 and 150.
            row.transform.position.y = height;
            var button = row.AddComponent<Button>();
            button.navigation.mode = Navigation.Mode.Explicit;
            return button;
        }

        // SetupGui as the game calls it; returns the menu's order, then what was logged.
        static string SetupGui(FejdStartup startup)
        {
            // Cleared first so the returned text holds only this call's log.
            Log.GetStringBuilder().Clear();
            startup.SetupGui();
            // With nothing logged, the trailing space is trimmed, so an untouched menu gives
            // exactly "300,250,150".
            return (string.Join(",", startup.m_menuButtons.Select(b => b.gameObject.name)) + " " + Log).Trim();
        }

        [Fact]
        public void LinksQuickConnectBetweenTheRowsAboveAndBelowWithTheirLook()
        {
            var rows = Menu(out var startup);
            // The look is set on the first row only, so the assertions below show that the
            // inserted row copies rows[0] rather than its neighbour rows[1].
            rows[0].animationTriggers.selectedTrigger = "Glow";
            rows[0].transition = Selectable.Transition.Animation;
            rows[0].colors.colorMultiplier = 2;
            rows[0].spriteState.highlightedSprite = new UnityEngine.Object();
            var quick = Row(startup, Quick, 200);

            Assert.Matches($"^300,250,{Quick},150 .*keyboardIndex=2$", SetupGui(startup));
            Assert.Same(rows[1], quick.navigation.selectOnUp);
            Assert.Same(rows[2], quick.navigation.selectOnDown);
            Assert.Same(quick, rows[1].navigation.selectOnDown);
            Assert.Same(quick, rows[2].navigation.selectOnUp);
            Assert.Equal("Glow", quick.animationTriggers.selectedTrigger);
            Assert.Equal(rows[0].transition, quick.transition);
            Assert.Equal(rows[0].colors, quick.colors);
            Assert.Equal(rows[0].spriteState, quick.spriteState);
            // A second SetupGui does not insert it twice.
            Assert.StartsWith($"300,250,{Quick},150", SetupGui(startup));
        }

        [Fact]
        public void RewiresOnlyExplicitLinksThatStillPointAtTheUpperRow()
        {
            // No row above: first in the list, down to the next entry.
            var rows = Menu(out var startup);
            // At 400 it sits above every row, so it becomes first, with nothing above it to link
            // up to.
            var quick = Row(startup, Quick, 400);
            Assert.StartsWith($"{Quick},300,250,150", SetupGui(startup));
            Assert.Same(rows[0], quick.navigation.selectOnDown);

            // Not explicit: only the order changes.
            rows = Menu(out startup);
            quick = Row(startup, Quick, 200);
            // With Automatic mode no links change, so rows[1] still leads down to rows[2].
            quick.navigation.mode = Navigation.Mode.Automatic;
            Assert.StartsWith($"300,250,{Quick},150", SetupGui(startup));
            Assert.Same(rows[2], rows[1].navigation.selectOnDown);

            // A lower row whose up link points elsewhere keeps it.
            rows = Menu(out startup);
            // The bottom row's up link no longer names rows[1], the row above the insert point, so
            // it must stay as it is.
            rows[2].navigation.selectOnUp = rows[0];
            Row(startup, Quick, 200);
            SetupGui(startup);
            Assert.Same(rows[0], rows[2].navigation.selectOnUp);
        }

        [Fact]
        public void OnlyTheLastActiveInteractableRowOfThatNameIsInserted()
        {
            var rows = Menu(out var startup);
            Assert.Equal("300,250,150", SetupGui(startup));

            // Inactive, then non-interactable: it gets the look but is not inserted.
            rows[0].transition = Selectable.Transition.Animation;
            var first = Row(startup, Quick, 200);
            first.gameObject.SetActive(false);
            Assert.Equal("300,250,150", SetupGui(startup));
            Assert.Equal(Selectable.Transition.Animation, first.transition);
            first.gameObject.SetActive(true);
            first.interactable = false;
            Assert.Equal("300,250,150", SetupGui(startup));

            // Of two rows of that name the last one wins.
            first.interactable = true;
            // At 100 it lands below 150, so it ends up at index 3, and the earlier row of the same
            // name is left out.
            var last = Row(startup, Quick, 100);
            SetupGui(startup);
            Assert.DoesNotContain(first, startup.m_menuButtons);
            Assert.Same(last, startup.m_menuButtons[3]);
        }

        [Fact]
        public void ErrorWhileLinkingIsLoggedAsAWarning()
        {
            var rows = Menu(out var startup);
            // With the top row's triggers null, copying the look fails, so the order stays
            // unchanged and only a warning is logged under the plug-in's name.
            rows[0].animationTriggers = null;
            Row(startup, Quick, 200);
            Assert.StartsWith("300,250,150 [Warning: RememberServerPassword Gamepad Fix] Could not link", SetupGui(startup));
        }

        [Fact]
        public void LinksTheTargetModsRowEvenWhenThatModIsPatchedAfterThePlugin()
        {
            // This test adds no quick row itself; the target mod, loaded after the plug-in's
            // patches, has to supply it at height 200.
            Menu(out var startup);
            TargetMod.RowHeight = 200;
            TargetMod.Load();
            var result = SetupGui(startup);
            // The target mod's patches are removed before the assertion, so a failure cannot leave
            // the extra row in later tests' menus.
            new Harmony(TargetMod.Guid).UnpatchAll(TargetMod.Guid);
            Assert.StartsWith($"300,250,{Quick},150", result);
        }
    }
}
