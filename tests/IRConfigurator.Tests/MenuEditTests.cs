/*
 * Edits the menu tree through Form1's handlers and FormViewAdapter and checks both the TreeView
 * and the IRMenuItem in each node's Tag. The sample menu has a root with TV and DVD categories.
 * Each test starts its own App. Shortcut bindings are checked along with the edits, because
 * deleting and renaming nodes changes them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IRConfigurator.Data;
using IRConfigurator.Omni;
using Xunit;

namespace IRConfigurator.Tests
{
    public class MenuEditTests
    {
        /// <summary>
        /// Every node in the menu tree carries its IRMenuItem in Tag. This cast fails on a node
        /// without one.
        /// </summary>
        private static IRMenuItem Item(TreeNode node)
        {
            return (IRMenuItem)node.Tag;
        }

        [Fact]
        public void InsertAddsCategoriesAndMacrosWithAFirstFunctionAndFunctionsBesideTheSelection()
        {
            foreach (int index in new[] { 0, 1 })
            {
                using (App app = new App(index))
                {
                    TreeNode root = app.Menu.Nodes[0];
                    app.Menu.SelectedNode = root.Nodes[1];
                    // With DVD selected, the new category goes right after it at index 2, with a
                    // single function inside.
                    app.Click("InsertCat_Click");
                    TreeNode category = root.Nodes[2];
                    Assert.Equal(MenuItemType.ItemCategory, Item(category).ItemType);
                    Assert.Equal(MenuItemType.ItemFunction, Item(category.Nodes.Cast<TreeNode>().Single()).ItemType);

                    app.Menu.SelectedNode = category;
                    // A macro inserted with the category selected lands after it at index 3. The
                    // item type follows the version: Pronto for choice 0, Omni for choice 1.
                    app.Click("InsertMacro_Click");
                    TreeNode macro = root.Nodes[3];
                    Assert.Equal(MenuItemType.ItemMacro, Item(macro).ItemType);
                    Assert.IsType(index == 0 ? typeof(ProntoMenuItem) : typeof(OmniMenuItem), macro.Tag);

                    app.Menu.SelectedNode = macro.Nodes[0];
                    // With the macro's first function selected, the new function becomes the
                    // second child and is selected, and the view is marked as modified.
                    app.Click("InsertFunc_Click");
                    Assert.Equal(2, macro.Nodes.Count);
                    Assert.Same(macro.Nodes[1], app.Menu.SelectedNode);
                    Assert.True(app.View.Modified);
                }
            }
        }

        [Fact]
        public void DeleteTakesALoneFunctionsContainerAndItsShortcutsAndTheRootClearsAll()
        {
            using (App app = new App(0))
            {
                TreeNode root = app.Menu.Nodes[0];
                app.Menu.SelectedNode = root.Nodes[1];
                app.Click("InsertCat_Click");
                TreeNode lone = root.Nodes[2].Nodes[0];
                app.Menu.SelectedNode = lone;
                // Binds the lone function to shortcut slot 0, and slot 0's Tag then holds the node
                // itself.
                app.View.shortcut_add(app.Menu, app.Shortcuts, 0);
                Assert.Same(lone, app.Shortcuts.Items[0].Tag);

                // Deleting the only function of a category asks ID_DEL_APP. The category goes too,
                // leaving TV and DVD, and the shortcut's Tag is set back to null.
                var said = app.Click("Delete_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.Equal(TextManager.GetString("ID_DEL_APP"), said.Single());
                Assert.Equal(new[] { "TV", "DVD" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Null(app.Shortcuts.Items[0].Tag);

                app.Menu.SelectedNode = root.Nodes[1].Nodes[0];
                // DVD keeps two of its three functions. A container that still has functions after
                // a delete stays in place.
                app.Click("Delete_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.Equal(2, root.Nodes[1].Nodes.Count);

                app.Menu.SelectedNode = root;
                // Deleting the root asks ID_DEL_ALL and removes all its children, but the root
                // node itself remains.
                said = app.Click("Delete_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.Equal(TextManager.GetString("ID_DEL_ALL"), said.Single());
                Assert.Empty(app.Menu.Nodes[0].Nodes);
            }
        }

        [Fact]
        public void DuplicateCopiesTheSubtreeWithItsOwnItems()
        {
            using (App app = new App(1))
            {
                TreeNode tv = app.Menu.Nodes[0].Nodes[0];
                app.Menu.SelectedNode = tv;
                // The copy lands right after the original, at index 1.
                app.Click("Duplicate_Click");
                TreeNode copy = app.Menu.Nodes[0].Nodes[1];
                Assert.Equal(tv.Nodes.Cast<TreeNode>().Select(n => n.Text), copy.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.NotSame(tv.Tag, copy.Tag);
                // Renaming the copy's first item leaves the original's "Power" unchanged, so each
                // node gets its own item rather than a shared one.
                Item(copy.Nodes[0]).Name = "Changed";
                Assert.Equal("Power", Item(tv.Nodes[0]).Name);
                Assert.Equal(MenuItemType.ItemFunction, Item(copy.Nodes[0]).ItemType);
            }
        }

        [Fact]
        public void RenameChangesTheItemAndItsShortcut()
        {
            using (App app = new App(0))
            {
                TreeNode power = app.Menu.Nodes[0].Nodes[0].Nodes[0];
                app.Menu.SelectedNode = power;
                app.View.shortcut_add(app.Menu, app.Shortcuts, 2);
                // Invokes the label-edit handler by reflection, as finishing an in-place edit
                // would. The shortcut text in slot 2 follows the new name.
                typeof(Form1).GetMethod("treeView1_AfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(app.Form, new object[] { app.Menu, new NodeLabelEditEventArgs(power, "Standby") });
                Assert.Equal("Standby", Item(power).Name);
                Assert.Equal("Standby", power.Text);
                Assert.Equal("TV > Standby", app.Shortcuts.Items[2].SubItems[1].Text);
                // the root cannot be bound
                app.Menu.SelectedNode = app.Menu.Nodes[0];
                app.View.shortcut_add(app.Menu, app.Shortcuts, 4);
                Assert.Null(app.Shortcuts.Items[4].Tag);
            }
        }

        [Fact]
        public void ClearRemovesAFunctionsCode()
        {
            using (App app = new App(1))
            {
                TreeNode power = app.Menu.Nodes[0].Nodes[0].Nodes[0];
                ((OmniMenuItem)power.Tag).AddIRCode(new byte[] { 1, 2, 3 }, false);
                // The code, visibility and check mark are set by hand, so Clear has something to
                // remove.
                Item(power).Visible = power.Checked = true;
                app.Menu.SelectedNode = power;
                app.Click("Clear_Click");
                Assert.False(power.Checked);
                Assert.False(Item(power).IsCompleted);
                // only the code goes: type and visibility stay
                Assert.True(Item(power).Visible);
                Assert.Empty(((OmniMenuItem)power.Tag).GetIRCode());
            }
        }

        [Fact]
        public void MoveUpDownAndDragWithinTheTree()
        {
            using (App app = new App(0))
            {
                TreeNode root = app.Menu.Nodes[0];
                TreeNode tv = root.Nodes[0], dvd = root.Nodes[1];
                app.Menu.SelectedNode = dvd;
                // Up moves DVD to index 0, and Down brings it back to index 1.
                app.Click("Up_Click");
                Assert.Same(dvd, root.Nodes[0]);
                app.Click("Down_Click");
                Assert.Same(dvd, root.Nodes[1]);

                // onto a category: added at its end
                TreeNode play = App.Node(app.Menu, root.Text, "DVD", "Play");
                // Moving Play onto the TV category appends it as TV's last child.
                app.View.move(play, tv, app.Menu, app.Shortcuts);
                Assert.Same(play, tv.Nodes[tv.Nodes.Count - 1]);
                // onto its own category, and onto nothing (the root)
                app.View.move(play, tv, app.Menu, app.Shortcuts);
                Assert.Same(play, tv.Nodes[tv.Nodes.Count - 1]);
                // A null target moves the node to the end of the root, after TV and DVD, at index
                // 2.
                app.View.move(play, null, app.Menu, app.Shortcuts);
                Assert.Same(play, root.Nodes[2]);
                // onto a function: placed before it, under its parent
                TreeNode stop = App.Node(app.Menu, root.Text, "DVD", "Stop");
                app.View.move(play, stop, app.Menu, app.Shortcuts);
                Assert.Equal(new[] { "Power", "Play", "Stop" }, dvd.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // a category dropped into its own subtree stays where it is
                app.View.move(dvd, tv, app.Menu, app.Shortcuts);
                app.View.move(tv, dvd, app.Menu, app.Shortcuts);
                Assert.Same(root, tv.Parent);
                Assert.Same(tv, dvd.Parent);
            }
        }
    }
}
