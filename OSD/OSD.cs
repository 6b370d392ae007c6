/*
 * Builds an OSD menu and writes it to flash. Library entries read from DCI.xml are dragged from
 * treeView_Lib into treeView_Menu, and the one-row grid shows and edits the selected node's Tag (a
 * Menu, Option, Range, Button or Dialog). The bin button runs a fixed pipeline: flatten the menu
 * tree into node_list, then write the string index while filling string_index, then build the menu
 * binary. With a font chosen, it then runs two scripts, renders glyphs and writes three files to
 * flash through mypub. getStringIndex and treeNodeToMenu read node_list and string_index, so they
 * give right results only after the earlier steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Xml;

namespace OSD
{
    public partial class OSD : Form
    {
        public System.Windows.Forms.Form father;
        /// <summary>
        /// Set true when the form loads and false when it closes; being static, it is one flag
        /// shared by every instance of this form.
        /// </summary>
        public static bool opened;
        private Point Position = new Point(0, 0);
        /// <summary>
        /// Every path below is built from the process's current directory when the form is created,
        /// not from the executable's folder, so the files are looked up relative to wherever that
        /// directory points.
        /// </summary>
        private string xml_path = System.Environment.CurrentDirectory + "\\OSD\\DCI.xml";
        /// <summary>
        /// Written by nodeListToStringIndex with one line per string, in the same order as the
        /// string_index list, so a line's position is the string id used in the menu binary.
        /// </summary>
        private string string_index_path = System.Environment.CurrentDirectory + "\\OSD\\stringIndex.txt";
        /// <summary>
        /// Overwritten by make_OSD_Binary and read back, padded, by write_OSD_Flash.
        /// </summary>
        private string osd_binary_path = System.Environment.CurrentDirectory + "\\OSD\\osdBinary.bin";
        private string osd_txt_path = System.Environment.CurrentDirectory + "\\OSD\\osdTxt.txt";
        /// <summary>
        /// Read by make_OSD_Font after pick_OSD_Words has run its batch file; every character in it
        /// becomes one 36-byte glyph.
        /// </summary>
        private string osd_string_path = System.Environment.CurrentDirectory + "\\OSD\\OSD_STREAM.txt";
        /// <summary>
        /// Written by make_OSD_Font with the rendered glyphs; conv_Big_Endian runs right after.
        /// </summary>
        private string font_data_path = System.Environment.CurrentDirectory + "\\OSD\\Font.dat";
        /// <summary>
        /// Font.bin and OSD_LANGUAGE.bin are only read, by write_OSD_Flash; if a file is absent,
        /// FileStream throws FileNotFoundException there.
        /// </summary>
        private string font_bin_path = System.Environment.CurrentDirectory + "\\OSD\\Font.bin";
        private string lang_bin_path = System.Environment.CurrentDirectory + "\\OSD\\OSD_LANGUAGE.bin";
        /// <summary>
        /// The two scripts are run by conv_Big_Endian and pick_OSD_Words, each waited for before
        /// the next step starts.
        /// </summary>
        private string conv_font_path = System.Environment.CurrentDirectory + "\\OSD\\mkfont.cmd";
        private string pick_words_path = System.Environment.CurrentDirectory + "\\OSD\\pick_words.bat";
        /// <summary>
        /// True from a click on the add button until the next accepted row-header click, which then
        /// adds a new Menu child under the selected node instead of editing that node.
        /// </summary>
        private Boolean Is_Creating_Node = false;
        private XmlDocument saved_doc = new XmlDocument();
        /// <summary>
        /// Each entry is an English name joined directly to its Chinese name, and its position is
        /// the string id. Cleared by treeViewToNodeList and refilled by nodeListToStringIndex in
        /// file order.
        /// </summary>
        private List<String> string_index = new List<string>();
        /// <summary>
        /// Preorder copy of the menu tree, with each parent before its children. Node positions
        /// within one level of this list give the menu ids in treeNodeToMenu.
        /// </summary>
        private List<TreeNode> node_list = new List<TreeNode>();
        /// <summary>
        /// Null until a font is picked in chooseFont. The bin button skips the font and flash steps
        /// while it is null, and both glyph renderers draw with it.
        /// </summary>
        private System.Drawing.Font word_font = null;
        /// <summary>
        /// Serial and flash helper; write_flash and write_OSD_Flash reach the device only through
        /// it.
        /// </summary>
        public pubfunc.pub mypub = new pubfunc.pub();

        public OSD()
        {
            InitializeComponent();
            // Mono's DataGridView never raises RowHeaderMouseClick (it reports clicks on cells and
            // column headers only), so there a click on a row header is handed to its handler here.
            if (Type.GetType("Mono.Runtime") != null)
                dataGridView_Prop.MouseClick += (s, e) => { DataGridView.HitTestInfo h = dataGridView_Prop.HitTest(e.X, e.Y); if (h.Type == DataGridViewHitTestType.RowHeader) dataGridView_Prop_RowHeaderMouseClick(s, new DataGridViewCellMouseEventArgs(-1, h.RowIndex, e.X, e.Y, e)); };
        }

        /// <summary>
        /// The library is loaded first, so a bad or absent DCI.xml throws before the menu tree is
        /// reset and opened is set.
        /// </summary>
        private void OSD_Load(object sender, EventArgs e)
        {
            load_OSD_Library();
            clean_OSD_Menu();
            opened = true;
        }
        /// <summary>
        /// Turns DCI.xml into a three-level tree: a root, one node per /OSD/module tagged with a
        /// Menu, and one leaf per child element tagged by its Type attribute. A child whose Type is
        /// none of string, range, button or dialog keeps a null Tag. The attribute collection
        /// returns null for an absent attribute, so any attribute read here that is absent throws
        /// NullReferenceException.
        /// </summary>
        private void load_OSD_Library()
        {
            treeView_Lib.Nodes.Clear();
            XmlDocument doc = new XmlDocument();
            doc.Load(xml_path);
            TreeNode lib_root_node = new TreeNode("OSD Library");
            XmlNodeList root_node_list = doc.SelectNodes("/OSD/module");
            foreach (XmlNode root_node in root_node_list)
            {
                TreeNode tn1 = new TreeNode(root_node.Attributes["Name"].Value);
                // SelectSingleNode returns the first module with this Name, so module names must
                // be unique for each module to list its own children.
                XmlNodeList child_node_list = doc.SelectSingleNode("/OSD/module[@Name='" + root_node.Attributes["Name"].Value + "']").ChildNodes;
                foreach (XmlNode child_node in child_node_list)
                {
                    TreeNode tn2 = new TreeNode(child_node.Attributes["Name"].Value);
                    switch (child_node.Attributes["Type"].Value)
                    {
                        case "string":
                            List<ItemCtrl> ctrls = new List<ItemCtrl>();
                            List<string> item_idx = new List<string>();
                            // ctrls and item_idx are filled in step, so index i in both describes
                            // the same item. item_idx holds "Eng|Chs", which is later split on
                            // '|', so item names must not contain that character.
                            XmlNodeList item_modes = doc.SelectSingleNode("/OSD/module[@Name='" + root_node.Attributes["Name"].Value + "']/cmd[@Name='" + child_node.Attributes["Name"].Value + "']").ChildNodes;
                            foreach (XmlNode item_mode in item_modes)
                            {
                                ctrls.Add(new ItemCtrl(item_mode.Attributes["Value"].Value, "0", "0", "0"));
                                item_idx.Add(item_mode.Attributes["Eng"].Value + "|" + item_mode.Attributes["Chs"].Value);
                            }
                            // The item count goes in here as a decimal string; treeNodeToMenu
                            // passes it on in hex when the binary is built.
                            tn2.Tag = new Option(child_node.Attributes["Eng"].Value, child_node.Attributes["Chs"].Value, "1", "0", child_node.Attributes["Code"].Value, child_node.Attributes["Default"].Value, child_node.Attributes["Current"].Value, item_modes.Count.ToString(), ctrls, item_idx);
                            break;
                        case "range":
                            tn2.Tag = new Range(child_node.Attributes["Eng"].Value, child_node.Attributes["Chs"].Value, "1", "0", child_node.Attributes["Code"].Value, child_node.Attributes["Default"].Value, child_node.Attributes["Current"].Value,
                                                        child_node.Attributes["Min"].Value, child_node.Attributes["Max"].Value, child_node.Attributes["Step"].Value);
                            break;
                        case "button":
                            // Button and Menu in this file are this program's tag types: the
                            // WinForms Button has no five-string constructor and the WinForms Menu
                            // is abstract.
                            tn2.Tag = new Button(child_node.Attributes["Eng"].Value, child_node.Attributes["Chs"].Value, "1", "0", child_node.Attributes["Code"].Value);
                            break;
                        case "dialog":
                            // A library dialog gets a fixed "0" as its last field; treeNodeToMenu
                            // replaces that with a menu id or a fixed target when the binary is
                            // built.
                            tn2.Tag = new Dialog(child_node.Attributes["Eng"].Value, child_node.Attributes["Chs"].Value, "1", "0", "0");
                            break;
                        default:
                            break;
                    }
                    // Image indexes refer to imageList1: 1 for commands, 2 for modules and 3 for
                    // the root. Both trees keep SelectedImageIndex 0, so a selected node shows
                    // image 0 whatever its kind.
                    tn2.ImageIndex = 1;
                    tn1.Nodes.Add(tn2);
                }
                tn1.ImageIndex = 2;
                // A module carries a Menu tag, so once it is dropped into the menu tree it becomes
                // a submenu and treeNodeToMenu writes a record for it.
                Menu menu = new Menu(root_node.Attributes["Eng"].Value, root_node.Attributes["Chs"].Value, "a5f74648", "0", "0", "0", "0", "0", "0", "2", null);
                tn1.Tag = menu;
                lib_root_node.Nodes.Add(tn1);
            }
            lib_root_node.ImageIndex = 3;
            treeView_Lib.Nodes.Add(lib_root_node);
        }
        /// <summary>
        /// Replaces the whole menu tree with one root node tagged as the main menu, dropping
        /// everything built so far. Called on load and by the reset button.
        /// </summary>
        private void clean_OSD_Menu()
        {
            treeView_Menu.Nodes.Clear();
            TreeNode tn = new TreeNode("OSD Menu");
            tn.Tag = new Menu("Main Menu", "主菜单", "a5f74648", "0", "0", "0", "0", "0", "0", "2", null);
            tn.ImageIndex = 3;
            treeView_Menu.Nodes.Add(tn);
        }
        /// <summary>
        /// Clearing the columns as well as the rows lets each node type set up its own column
        /// layout in AfterSelect or the add button.
        /// </summary>
        private void clean_DataGridView()
        {
            dataGridView_Prop.Columns.Clear();
            dataGridView_Prop.Rows.Clear();
        }
        /// <summary>
        /// Only a dragged TreeNode is accepted, which is what both trees' ItemDrag handlers send.
        /// </summary>
        private void treeView_Menu_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeNode)))
                e.Effect = DragDropEffects.Move;
            else
                e.Effect = DragDropEffects.None;
        }
        /// <summary>
        /// Drops a copy of the dragged node, with its subtree, under the node beneath the cursor.
        /// The source is never removed, so dragging within the menu tree copies rather than moves.
        /// Clone gives the copy the same Tag objects as the source.
        /// </summary>
        private void treeView_Menu_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode sourceNode = null;
            if (e.Data.GetDataPresent(typeof(TreeNode)))
            {
                sourceNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
            }
            else
            {
                MessageBox.Show("error");
            }
            TreeNode cloneNode = (TreeNode)sourceNode.Clone();
            Position.X = e.X;
            Position.Y = e.Y;
            // e.X and e.Y are screen coordinates, and GetNodeAt needs client coordinates, so they
            // are converted first.
            Position = treeView_Menu.PointToClient(Position);
            TreeNode atNode = treeView_Menu.GetNodeAt(Position);
            // A drop on the dragged node itself, on one of its direct children or on empty space
            // adds nothing.
            if (atNode != null && atNode.Parent != sourceNode && atNode != sourceNode)
            {
                atNode.Nodes.Add(cloneNode);
            }
            if (atNode != null)
                atNode.Expand();
        }
        /// <summary>
        /// Selects and expands the node under the cursor while dragging, so closed submenus open as
        /// targets. Each selection change also fires AfterSelect and refills the grid.
        /// </summary>
        private void treeView_Menu_DragOver(object sender, DragEventArgs e)
        {
            Position.X = e.X;
            Position.Y = e.Y;
            Position = treeView_Menu.PointToClient(Position);
            TreeNode atNode = treeView_Menu.GetNodeAt(Position);
            treeView_Menu.SelectedNode = atNode;
            if (atNode != null)
                atNode.Expand();
        }
        /// <summary>
        /// The root cannot be dragged; any other menu node can, with its subtree.
        /// </summary>
        private void treeView_Menu_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (((TreeNode)e.Item).Parent != null)
            {
                treeView_Menu.DoDragDrop(e.Item, DragDropEffects.Move);
            }

        }
        /// <summary>
        /// The library root cannot be dragged; modules and single commands can.
        /// </summary>
        private void treeView_Lib_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (((TreeNode)e.Item).Parent != null)
            {
                treeView_Lib.DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Runs when a choice in the Option combo box is committed. The combo rows were built in
        /// the same order as the Option's item list, so the selected index picks the matching
        /// ItemCtrl, whose four values prefill the SetItem dialog. On OK, the item at that index is
        /// replaced with the dialog's four text values.
        /// </summary>
        private void dgvComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            Option op = (Option)tn.Tag;
            int i = ((ComboBox)sender).SelectedIndex;
            List<ItemCtrl> ctrls = op.getitem();
            SetItem settings = new SetItem();
            settings.val = ctrls[i].getval();
            settings.enable = ctrls[i].getenable();
            settings.item_idx = ctrls[i].getitem_idx();
            settings.item_en = ctrls[i].getitem_en();
            if (settings.ShowDialog() == DialogResult.OK)
            {
                ItemCtrl newctrl = new ItemCtrl(settings.textBox_val.Text, settings.textBox_en.Text, settings.textBox_item_idx.Text, settings.textBox_item_en.Text);
                if (tn.Tag is Option)
                {
                    op.setitem(newctrl, i);
                    tn.Tag = op;
                }
            }

        }
        /// <summary>
        /// The grid reuses one editing control between edits, so the handler is removed before it
        /// is added. Without the removal, each edit would subscribe it once more and the dialog
        /// would open several times per choice.
        /// </summary>
        private void dataGridView_Prop_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox cbo = e.Control as ComboBox;
            if (cbo != null)
            {
                cbo.SelectionChangeCommitted -= dgvComboBox_SelectedIndexChanged;
                cbo.SelectionChangeCommitted += dgvComboBox_SelectedIndexChanged;
            }
        }
        /// <summary>
        /// Rebuilds the grid for the new selection, with a column layout chosen by the Tag's type.
        /// dataGridView_Prop_RowHeaderMouseClick reads back the same cell positions set here, so a
        /// change to either layout must be matched in the other.
        /// </summary>
        private void treeView_Menu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            clean_DataGridView();
            if (e.Node.Tag is Option)
            {
                Option op = (Option)e.Node.Tag;
                dataGridView_Prop.Columns.Add("Column1", "类型");
                dataGridView_Prop.Columns.Add("Column2", "英文显示");
                dataGridView_Prop.Columns.Add("Column3", "中文显示");
                dataGridView_Prop.Columns.Add("Column4", "默认值");
                dataGridView_Prop.Columns.Add("Column5", "命令");
                dataGridView_Prop.Columns.Add("Column6", "选项");
                dataGridView_Prop.Rows.Add();
                dataGridView_Prop.Rows[0].Cells[0].Value = op.gettype();
                dataGridView_Prop.Rows[0].Cells[1].Value = op.geteng();
                dataGridView_Prop.Rows[0].Cells[2].Value = op.getchs();
                dataGridView_Prop.Rows[0].Cells[3].Value = op.getdef_val();
                dataGridView_Prop.Rows[0].Cells[4].Value = op.getcmd();
                // The type and command cells are locked, so saving writes the command back
                // unchanged.
                dataGridView_Prop.Rows[0].Cells[0].ReadOnly = true;
                dataGridView_Prop.Rows[0].Cells[4].ReadOnly = true;
                // Each combo row shows an item's "Eng|Chs" name and holds its four ItemCtrl values
                // joined by ':'. The cell starts on the first item, so an Option with no items
                // throws at dt.Rows[0].
                DataGridViewComboBoxCell Col = new DataGridViewComboBoxCell();
                DataTable dt = new DataTable();
                DataColumn dc1 = new DataColumn("string");
                DataColumn dc2 = new DataColumn("value");
                dt.Columns.Add(dc1);
                dt.Columns.Add(dc2);
                List<ItemCtrl> ctrls = op.getitem();
                List<string> item_idx = op.getopt_name_idx();
                for (int i = 0; i < item_idx.Count; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = item_idx[i];
                    dr[1] = ctrls[i].getval() + ":" + ctrls[i].getenable() + ":" + ctrls[i].getitem_idx() + ":" + ctrls[i].getitem_en();
                    dt.Rows.Add(dr);
                }
                Col.DataSource = dt;
                Col.DisplayMember = "string";
                Col.ValueMember = "value";
                dataGridView_Prop.Rows[0].Cells[5] = Col;
                dataGridView_Prop.Rows[0].Cells[5].Value = dt.Rows[0][1].ToString();
            }
            else if (e.Node.Tag is Range)
            {
                Range rg = (Range)e.Node.Tag;
                dataGridView_Prop.Columns.Add("Column1", "类型");
                dataGridView_Prop.Columns.Add("Column2", "英文显示");
                dataGridView_Prop.Columns.Add("Column3", "中文显示");
                dataGridView_Prop.Columns.Add("Column4", "默认值");
                dataGridView_Prop.Columns.Add("Column5", "命令");
                dataGridView_Prop.Columns.Add("Column6", "最小值");
                dataGridView_Prop.Columns.Add("Column7", "最大值");
                dataGridView_Prop.Columns.Add("Column8", "步长");
                dataGridView_Prop.Rows.Add();
                dataGridView_Prop.Rows[0].Cells[0].Value = rg.gettype();
                dataGridView_Prop.Rows[0].Cells[1].Value = rg.geteng();
                dataGridView_Prop.Rows[0].Cells[2].Value = rg.getchs();
                dataGridView_Prop.Rows[0].Cells[3].Value = rg.getdef_val();
                dataGridView_Prop.Rows[0].Cells[4].Value = rg.getcmd();
                dataGridView_Prop.Rows[0].Cells[5].Value = rg.getmin();
                dataGridView_Prop.Rows[0].Cells[6].Value = rg.getmax();
                dataGridView_Prop.Rows[0].Cells[7].Value = rg.getstep();
                dataGridView_Prop.Rows[0].Cells[0].ReadOnly = true;
                dataGridView_Prop.Rows[0].Cells[4].ReadOnly = true;
            }
            else if (e.Node.Tag is Button)
            {
                Button bt = (Button)e.Node.Tag;
                dataGridView_Prop.Columns.Add("Column1", "类型");
                dataGridView_Prop.Columns.Add("Column2", "英文显示");
                dataGridView_Prop.Columns.Add("Column3", "中文显示");
                dataGridView_Prop.Columns.Add("Column4", "命令");
                dataGridView_Prop.Rows.Add();
                dataGridView_Prop.Rows[0].Cells[0].Value = bt.gettype();
                dataGridView_Prop.Rows[0].Cells[1].Value = bt.geteng();
                dataGridView_Prop.Rows[0].Cells[2].Value = bt.getchs();
                dataGridView_Prop.Rows[0].Cells[3].Value = bt.getcmd();
                dataGridView_Prop.Rows[0].Cells[0].ReadOnly = true;
                dataGridView_Prop.Rows[0].Cells[3].ReadOnly = true;

            }

            else if (e.Node.Tag is Dialog)//菜单、返回、保存、退出
            {
                Dialog dl = (Dialog)e.Node.Tag;
                dataGridView_Prop.Columns.Add("Column1", "类型");
                dataGridView_Prop.Columns.Add("Column2", "英文显示");
                dataGridView_Prop.Columns.Add("Column3", "中文显示");
                dataGridView_Prop.Rows.Add();
                // Dialog and Menu rows show a fixed type "4" rather than a value taken from the
                // Tag.
                dataGridView_Prop.Rows[0].Cells[0].Value = "4";
                dataGridView_Prop.Rows[0].Cells[1].Value = dl.geteng();
                dataGridView_Prop.Rows[0].Cells[2].Value = dl.getchs();
                dataGridView_Prop.Rows[0].Cells[0].ReadOnly = true;
            }
            else if (e.Node.Tag is Menu)//菜单-二级
            {
                Menu mn = (Menu)e.Node.Tag;
                dataGridView_Prop.Columns.Add("Column1", "类型");
                dataGridView_Prop.Columns.Add("Column2", "英文显示");
                dataGridView_Prop.Columns.Add("Column3", "中文显示");
                dataGridView_Prop.Columns.Add("Column4", "默认值");
                dataGridView_Prop.Rows.Add();
                dataGridView_Prop.Rows[0].Cells[0].Value = "4";
                dataGridView_Prop.Rows[0].Cells[1].Value = mn.geteng();
                dataGridView_Prop.Rows[0].Cells[2].Value = mn.getchs();
                // Saving reads this cell into the seventh Menu constructor argument.
                dataGridView_Prop.Rows[0].Cells[3].Value = mn.getfocus();
                dataGridView_Prop.Rows[0].Cells[0].ReadOnly = true;

            }
            else
            {
                // Reached for a node with a null Tag, such as a library command of unknown Type;
                // the grid stays empty.
                Debug.WriteLine("类型判断失败：" + e.Node.Text);
            }
        }

        /// <summary>
        /// The root cannot be deleted; any other node goes with its whole subtree.
        /// </summary>
        private void button_del_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null || tn.Parent == null)
                return;
            else
                tn.Remove();
        }

        /// <summary>
        /// Moves the node one place up by inserting a clone and then removing the original. With A,
        /// B, C, moving C inserts at B's index 1, giving A, C', B, C and then A, C', B. The first
        /// node wraps to the end: moving A gives A, B, C, A' and then B, C, A'. The clone is
        /// selected because the original has left the tree.
        /// </summary>
        private void button_up_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null || tn.Parent == null)//未选中或根节点，禁止上移
            {
                return;
            }
            else
            {
                TreeNode prevNode = tn.PrevNode;
                TreeNode cloneNode = (TreeNode)tn.Clone();
                if (prevNode != null)
                {
                    tn.Parent.Nodes.Insert(prevNode.Index, cloneNode);
                    tn.Remove();
                }
                else
                {
                    tn.Parent.Nodes.Insert(tn.Parent.Nodes.Count, cloneNode);
                    tn.Remove();
                }
                treeView_Menu.Focus();
                treeView_Menu.SelectedNode = cloneNode;
            }
        }

        /// <summary>
        /// Mirror of the up move. The index is taken while the original still sits in the list,
        /// hence the +1: moving B in A, B, C inserts at 3, giving A, B, C, B' and then A, C, B'.
        /// The last node wraps to the front: moving C gives C', A, B.
        /// </summary>
        private void button_down_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null || tn.Parent == null)//未选中或根节点，禁止下移
            {
                return;
            }
            else
            {
                TreeNode nextNode = tn.NextNode;
                TreeNode cloneNode = (TreeNode)tn.Clone();
                if (nextNode != null)
                {
                    tn.Parent.Nodes.Insert(nextNode.Index + 1, cloneNode);
                    tn.Remove();
                }
                else
                {
                    tn.Parent.Nodes.Insert(0, cloneNode);
                    tn.Remove();
                }
                treeView_Menu.Focus();
                treeView_Menu.SelectedNode = cloneNode;
            }
        }

        /// <summary>
        /// Starts adding a node. It shows four empty cells in the Menu layout (names in cells 1 and
        /// 2, focus in cell 3) and sets the flag, so the next row-header click adds a Menu child
        /// under the selected node. All four cells, the type cell included, must be filled before
        /// that click is accepted.
        /// </summary>
        private void button_add_Click(object sender, EventArgs e)
        {
            clean_DataGridView();
            dataGridView_Prop.Columns.Add("Column1", "类型");
            dataGridView_Prop.Columns.Add("Column2", "英文显示");
            dataGridView_Prop.Columns.Add("Column3", "中文显示");
            dataGridView_Prop.Columns.Add("Column4", "默认值");
            dataGridView_Prop.Rows.Add();
            Is_Creating_Node = true;
        }

        /// <summary>
        /// Moves a node out one level, making it the first child of its grandparent. Only nodes at
        /// level 2 or deeper move, so a node directly under the root stays where it is.
        /// </summary>
        private void button_left_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null || tn.Parent == null)//未选中或根节点，禁止左移
            {
                return;
            }
            else
            {
                TreeNode cloneNode = (TreeNode)tn.Clone();
                if (tn.Level > 1)
                {
                    tn.Parent.Parent.Nodes.Insert(0, cloneNode);
                    tn.Remove();
                }
                treeView_Menu.Focus();
                cloneNode.Expand();
                treeView_Menu.SelectedNode = cloneNode;
            }
        }

        /// <summary>
        /// Moves a node in one level, as the first child of its previous sibling, or of its next
        /// sibling when it is first. With root children A and B, B goes under A, and A, being
        /// first, goes under B. A node with no siblings is not moved.
        /// </summary>
        private void button_right_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null || tn.Parent == null)//未选中或根节点，禁止右移
            {
                return;
            }
            else
            {
                TreeNode nextNode = tn.NextNode;
                TreeNode prevNode = tn.PrevNode;
                TreeNode cloneNode = (TreeNode)tn.Clone();
                if (prevNode != null)
                {
                    prevNode.Nodes.Insert(0, cloneNode);
                    tn.Remove();
                }
                else if (nextNode != null)
                {
                    nextNode.Nodes.Insert(0, cloneNode);
                    tn.Remove();
                }
                else
                {
                    treeView_Menu.Focus();
                    treeView_Menu.SelectedNode = cloneNode;
                    return;
                }
                treeView_Menu.Focus();
                cloneNode.Expand();
                treeView_Menu.SelectedNode = cloneNode;
            }
        }

        /// <summary>
        /// Saves the grid row into the menu tree. It builds a scratch node from the cells, then
        /// either adds it under the selected node, when the add button started this, or copies its
        /// text and Tag into the selected node, whose children stay in place.
        /// </summary>
        private void dataGridView_Prop_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            treeView_Menu.Focus();
            TreeNode tn = treeView_Menu.SelectedNode;
            if (tn == null)
            {
                MessageBox.Show("请选择一个节点", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The name cell must hold text, and no cell may be empty, as each is read with ToString
            // below.
            if (string.IsNullOrEmpty(Convert.ToString(dataGridView_Prop.Rows[0].Cells[1].Value)) || dataGridView_Prop.Rows[0].Cells.Cast<DataGridViewCell>().Any(c => c.Value == null))
            {
                MessageBox.Show("请输入名称", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            TreeNode node = new TreeNode(dataGridView_Prop.Rows[0].Cells[1].Value.ToString());
            // A node being added is a Menu, built from the four columns the add button shows.
            // Otherwise the Tag is kept when its type matches no branch below, which covers Dialog
            // nodes. Option rebuilding keeps the old item list and resets current and count to "0".
            node.Tag = tn.Tag;//节点为原始Tag下的控件
            // Cell 4, the command, becomes the fifth constructor argument and cell 3, the default,
            // the sixth: the same places load_OSD_Library fills from Code and Default.
            if (tn.Tag is Option && !Is_Creating_Node)
            {
                DataGridViewComboBoxCell cel = (DataGridViewComboBoxCell)dataGridView_Prop.Rows[0].Cells[5];
                List<ItemCtrl> ctrls = ((Option)tn.Tag).getitem();
                List<string> item_idx = ((Option)tn.Tag).getopt_name_idx();
                node.Tag = new Option(dataGridView_Prop.Rows[0].Cells[1].Value.ToString(), dataGridView_Prop.Rows[0].Cells[2].Value.ToString(), "1",
                                                                "0", dataGridView_Prop.Rows[0].Cells[4].Value.ToString(), dataGridView_Prop.Rows[0].Cells[3].Value.ToString(), "0", "0", ctrls, item_idx);
            }
            else if (tn.Tag is Range && !Is_Creating_Node)
            {
                // Range takes min, max and step from cells 5 to 7, matching the Range grid layout.
                node.Tag = new Range(dataGridView_Prop.Rows[0].Cells[1].Value.ToString(), dataGridView_Prop.Rows[0].Cells[2].Value.ToString(), "1",
                                                            "0", dataGridView_Prop.Rows[0].Cells[4].Value.ToString(), dataGridView_Prop.Rows[0].Cells[3].Value.ToString(), "0",
                                                            dataGridView_Prop.Rows[0].Cells[5].Value.ToString(), dataGridView_Prop.Rows[0].Cells[6].Value.ToString(), dataGridView_Prop.Rows[0].Cells[7].Value.ToString());
            }
            else if (tn.Tag is Button && !Is_Creating_Node)
            {
                // For a Button, the command sits in cell 3, as in its four-column grid layout.
                node.Tag = new Button(dataGridView_Prop.Rows[0].Cells[1].Value.ToString(), dataGridView_Prop.Rows[0].Cells[2].Value.ToString(), "1",
                                                                "0", dataGridView_Prop.Rows[0].Cells[3].Value.ToString());
            }
            else if (tn.Tag is Menu || Is_Creating_Node)
            {
                // A new node and an edited Menu both take cell 3 as the seventh argument. The
                // other fields are fixed, and the command list is null because treeNodeToMenu
                // builds it from the tree.
                node.Tag = new Menu(dataGridView_Prop.Rows[0].Cells[1].Value.ToString(), dataGridView_Prop.Rows[0].Cells[2].Value.ToString(), "a5f74648", "0", "0", "0",
                                                                dataGridView_Prop.Rows[0].Cells[3].Value.ToString(), "0", "0", "2", null);
            }
            // The flag is cleared only after a successful add; an early return above leaves it set
            // for the next click.
            if (Is_Creating_Node)
            {
                tn.Nodes.Add(node);
                tn.Expand();
                Is_Creating_Node = false;
            }
            else
            {
                // Only Text and Tag are copied, so the node keeps its place, its children and its
                // TreeNode identity.
                tn.Text = node.Text;
                tn.Tag = node.Tag;
            }
        }

        /// <summary>
        /// Paints each row header as the save icon stretched over the header bounds, on a fill of
        /// the row's back color; Handled stops the default header drawing.
        /// </summary>
        private void dataGridView_Prop_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == -1)
            {
                Rectangle rid = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height);
                Image image = Properties.Resources._1_139;
                SolidBrush brush = new SolidBrush(e.CellStyle.BackColor);
                e.Graphics.FillRectangle(brush, e.CellBounds);
                e.Graphics.DrawImage(image, rid);
                brush.Dispose();
                image.Dispose();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Recursive preorder walk, so the depth of recursion equals the tree depth.
        /// </summary>
        private void getChildNode(TreeNode tn)
        {
            node_list.Add(tn);
            foreach (TreeNode childtn in tn.Nodes)
            {
                getChildNode(childtn);
            }
        }
        /// <summary>
        /// Also clears string_index, so make_OSD_StringIndex must run after this and before any
        /// getStringIndex call.
        /// </summary>
        private void treeViewToNodeList()
        {
            node_list.Clear();
            string_index.Clear();
            foreach (TreeNode rootNode in treeView_Menu.Nodes)
            {
                getChildNode(rootNode);
            }
        }
        private void treeNodeToXML(TreeNode tn, XmlElement parent)
        {
            string[] tag = tn.Tag.ToString().Split('.');
            switch (tag[0])
            {
                case "string":
                    XmlElement xmle0 = saved_doc.CreateElement("cmd");
                    XmlAttribute xmla0 = saved_doc.CreateAttribute("Name");
                    xmla0.Value = tn.Name;
                    XmlAttribute xmla1 = saved_doc.CreateAttribute("Code");
                    xmla1.Value = tag[4];
                    XmlAttribute xmla2 = saved_doc.CreateAttribute("Eng");
                    xmla2.Value = tag[1];
                    XmlAttribute xmla3 = saved_doc.CreateAttribute("Chs");
                    xmla3.Value = tag[2];
                    XmlAttribute xmla4 = saved_doc.CreateAttribute("Type");
                    xmla4.Value = tag[0];
                    XmlAttribute xmla5 = saved_doc.CreateAttribute("Default");
                    xmla5.Value = tag[3];
                    for (int i = 6; i < tag.Length; i++)
                    {
                    }
                    break;
                case "range":
                    break;
                case "button":
                    break;
                case "dialog":
                    break;
                default:
                    break;
            }
        }
        private void treeViewToXML()
        {
            XmlElement root = saved_doc.CreateElement("OSD");
            foreach (TreeNode tn in treeView_Menu.Nodes)
            {
                treeNodeToXML(tn, root);
            }
        }
        /// <summary>
        /// Writes one line per string as {"eng", "chs"}, in node_list order, and adds eng+chs to
        /// string_index at the same time, so line n and entry n match. Menu and Command nodes add
        /// their own names, and an Option then adds each item name after its own. Repeated names
        /// are written again, but getStringIndex returns the first position. Example: a root "Main
        /// Menu"/"主菜单" followed by an Option "Mode"/"模式" with items "On|开" and "Off|关" fills
        /// positions 0 to 3.
        /// </summary>
        private void nodeListToStringIndex(List<TreeNode> list_tn)
        {
            File.Create(string_index_path).Close();
            // Encoding.Default depends on the runtime and the machine, so the bytes written for
            // Chinese text can differ between machines.
            StreamWriter sw = new StreamWriter(string_index_path, false, Encoding.Default);
            foreach (TreeNode tn in list_tn)
            {
                if (tn.Tag is Menu)
                {
                    Menu mn = (Menu)tn.Tag;
                    string str = "{\"" + mn.geteng() + "\", \"" + mn.getchs() + "\"},";
                    string_index.Add(mn.geteng() + mn.getchs());
                    sw.WriteLine(str);
                }
                else if (tn.Tag is Command)
                {
                    Command cmd = (Command)tn.Tag;
                    string str = "{\"" + cmd.geteng() + "\", \"" + cmd.getchs() + "\"},";
                    string_index.Add(cmd.geteng() + cmd.getchs());
                    sw.WriteLine(str);
                }
                if (tn.Tag is Option)
                {
                    Option op = (Option)tn.Tag;
                    List<string> item_idx = op.getopt_name_idx();
                    for (int i = 0; i < item_idx.Count; i++)
                    {
                        string[] item_idx_chs_eng = item_idx[i].Split('|');
                        string str = "{\"" + item_idx_chs_eng[0] + "\", \"" + item_idx_chs_eng[1] + "\"},";
                        string_index.Add(item_idx_chs_eng[0] + item_idx_chs_eng[1]);
                        sw.WriteLine(str);
                    }
                }
            }
            sw.Close();
        }
        private void make_OSD_StringIndex()
        {
            nodeListToStringIndex(node_list);
        }
        /// <summary>
        /// Returns the position of the first exact match in lowercase hex without padding, so
        /// position 26 gives "1a". A string not in the list gives FindIndex -1, which becomes
        /// "ffffffff".
        /// </summary>
        private string getStringIndex(string engchs)
        {
            return Convert.ToString(string_index.FindIndex(str => str == engchs), 16);
        }
        /// <summary>
        /// Writes one record per Menu node, back to back in node_list order; a node for which
        /// treeNodeToMenu returns null adds nothing. The file is recreated on every run.
        /// </summary>
        private void make_OSD_Binary()
        {
            FileStream fileStream = new FileStream(osd_binary_path, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fileStream);
            int length = 0;
            try
            {
                foreach (TreeNode tn in node_list)
                {
                    Menu menu = treeNodeToMenu(tn);
                    if (menu != null)
                    {
                        byte[] menu_byte = menu.menuToBinary();
                        bw.Write(menu_byte);
                        length += menu_byte.Length;
                    }
                }
            }
            finally
            {
                bw.Close();
                fileStream.Close();
            }
        }
        /// <summary>
        /// Converts one menu node into the Menu record written to the binary, with names replaced
        /// by string ids and numbers turned into hex strings. The DCI_RETURN, DCI_SAVE and DCI_EXIT
        /// nodes, and nodes whose Tag is not a Menu, get no record of their own, though they still
        /// appear in their parent's command list.
        /// </summary>
        private Menu treeNodeToMenu(TreeNode tn)
        {
            if (tn.Text == "DCI_RETURN" || tn.Text == "DCI_SAVE" || tn.Text == "DCI_EXIT")
                return null;
            List<Command> cmds = new List<Command>();
            if (!(tn.Tag is Menu))
                return null;
            Menu mn = (Menu)tn.Tag;
            // The id of the menu's own title string; string_index must already be filled.
            string current_idx = getStringIndex(mn.geteng() + mn.getchs());

            string menu_idx = "270f";
            string parent_idx = "270f";
            if (tn.Parent != null)
            {
                // A menu id is Level * 1000 + the node's place among all nodes of its level in
                // node_list, in hex. Example: the third node at level 2 gives 2002 = "7d2". The
                // root and top-level parents use "270f" (9999).
                menu_idx = Convert.ToString((tn.Level) * 1000 + node_list.FindAll(n => n.Level == tn.Level).IndexOf(tn), 16);
                parent_idx = "270f";
                if (tn.Parent.Parent != null)
                {
                    // Example: for a node whose parent is the first level-2 node in node_list, the
                    // parent id is 2 * 1000 + 0 = 2000, written as "7d0".
                    parent_idx = Convert.ToString((tn.Parent.Level) * 1000 + node_list.FindAll(n => n.Level == tn.Parent.Level).IndexOf(tn.Parent), 16);
                }
            }
            // Each child becomes one command entry. A child whose Tag matches none of the types
            // below is left out of both the list and the count.
            foreach (TreeNode cmd_tn in tn.Nodes)
            {
                if (cmd_tn.Tag is Option)//选项
                {
                    Option tag_opt = (Option)cmd_tn.Tag;
                    string cmd_opt_idx = getStringIndex(tag_opt.geteng() + tag_opt.getchs());
                    List<ItemCtrl> items = tag_opt.getitem();
                    List<string> opt_name_idx = tag_opt.getopt_name_idx();
                    List<string> opt_name_idx_str_idx = new List<string>();
                    foreach (string opt_name in opt_name_idx)
                    {
                        string[] opt_name_chs_eng = opt_name.Split('|');
                        opt_name_idx_str_idx.Add(getStringIndex(opt_name_chs_eng[0] + opt_name_chs_eng[1]));
                    }
                    // The default and the item count are turned into hex, so a default of "10"
                    // becomes "a" and three items become "3". Convert.ToInt32 throws
                    // FormatException when the default holds no decimal number. The item names are
                    // replaced by their string ids, while the ItemCtrl list passes through
                    // unchanged.
                    cmds.Add(new Option(tag_opt.geteng(), tag_opt.getchs(), "1", cmd_opt_idx, tag_opt.getcmd(), Convert.ToString(Convert.ToInt32(tag_opt.getdef_val()), 16), "0" /*default除了继承都是当前*/, Convert.ToString(items.Count, 16), items, opt_name_idx_str_idx));
                }
                else if (cmd_tn.Tag is Range)
                {
                    Range tag_rg = (Range)cmd_tn.Tag;
                    string cmd_rg_idx = getStringIndex(tag_rg.geteng() + tag_rg.getchs());
                    // The default, min, max and step become hex the same way: 0, 100 and 1 give
                    // "0", "64" and "1".
                    cmds.Add(new Range(tag_rg.geteng(), tag_rg.getchs(), "1", cmd_rg_idx, tag_rg.getcmd(), Convert.ToString(Convert.ToInt32(tag_rg.getdef_val()), 16), "0"/*default除了继承都是当前*/,
                                                    Convert.ToString(Convert.ToInt32(tag_rg.getmin()), 16), Convert.ToString(Convert.ToInt32(tag_rg.getmax()), 16), Convert.ToString(Convert.ToInt32(tag_rg.getstep()), 16)));
                }
                else if (cmd_tn.Tag is Menu)//Dialog->Menu
                {
                    string cmd_mn_i = "";
                    // The target is the submenu's own id, computed the same way as menu_idx, so it
                    // matches that submenu's record.
                    cmd_mn_i = Convert.ToString((cmd_tn.Level) * 1000 + node_list.FindAll(n => n.Level == cmd_tn.Level).IndexOf(cmd_tn), 16);
                    // The three special names replace the id: return points to this menu's parent
                    // id, while save and exit use the fixed values "1" and "0".
                    if (cmd_tn.Text == "DCI_RETURN") cmd_mn_i = parent_idx;
                    if (cmd_tn.Text == "DCI_SAVE") cmd_mn_i = "1";
                    if (cmd_tn.Text == "DCI_EXIT") cmd_mn_i = "0";
                    Menu tag_mn = (Menu)cmd_tn.Tag;
                    string cmd_mn_idx = getStringIndex(tag_mn.geteng() + tag_mn.getchs());
                    // A Menu child is written as a Dialog entry, so a submenu appears to its
                    // parent as a jump to the submenu's id.
                    cmds.Add(new Dialog(tag_mn.geteng(), tag_mn.getchs(), "1", cmd_mn_idx, cmd_mn_i));
                }
                else if (cmd_tn.Tag is Button)
                {
                    Button tag_bt = (Button)cmd_tn.Tag;
                    string cmd_bt_idx = getStringIndex(tag_bt.geteng() + tag_bt.getchs());
                    cmds.Add(new Button(tag_bt.geteng(), tag_bt.getchs(), "1", cmd_bt_idx, tag_bt.getcmd()));
                }
                else if (cmd_tn.Tag is Dialog)
                {
                    string cmd_mn_i = "";
                    // A Dialog child gets its target exactly as a Menu child does.
                    cmd_mn_i = Convert.ToString((cmd_tn.Level) * 1000 + node_list.FindAll(n => n.Level == cmd_tn.Level).IndexOf(cmd_tn), 16);
                    if (cmd_tn.Text == "DCI_RETURN") cmd_mn_i = parent_idx;
                    if (cmd_tn.Text == "DCI_SAVE") cmd_mn_i = "1";
                    if (cmd_tn.Text == "DCI_EXIT") cmd_mn_i = "0";
                    Dialog tag_dl = (Dialog)cmd_tn.Tag;
                    string cmd_dl_idx = getStringIndex(tag_dl.geteng() + tag_dl.getchs());
                    cmds.Add(new Dialog(tag_dl.geteng(), tag_dl.getchs(), "1", cmd_dl_idx, cmd_mn_i));
                }
            }
            // The level goes in as a decimal string, while the ids and the command count are hex;
            // for levels 0 to 9 both spellings are the same.
            return new Menu(mn.geteng(), mn.getchs(), "a5f74648", menu_idx, tn.Level.ToString(), parent_idx,
                                                "0", Convert.ToString(cmds.Count, 16), current_idx, "2", cmds);
        }

        #region 字库文件
        /// <summary>
        /// Renders one character in word_font into a 16 x 18 bitmap, drawn from x = 8, y = 3, and
        /// packs it into 36 bytes. Rows run top to bottom with two bytes per row, the first holding
        /// columns 15 to 8 with column 15 as the high bit. A pixel with brightness above 0.5 gives
        /// 0, and a darker one gives 1.
        /// </summary>
        private byte[] engNumFontToByte(string w)
        {
            Bitmap bitmap = new Bitmap(16, 18);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);
            StringBuilder str = new StringBuilder();
            g.DrawString(w, word_font, System.Drawing.Brushes.Black, 8, 3);
            for (int i = 0; i < 18; i++)
            {
                for (int j = 15; j > -1; j--)
                {
                    if (bitmap.GetPixel(j, i).GetBrightness() > 0.5)
                        str.Append("0");
                    else
                        str.Append("1");
                }
            }
            g.Dispose();
            bitmap.Dispose();
            string strn = str.ToString();
            byte[] bt = new byte[strn.Length / 8];
            string str8;
            int ascnum;
            string ascstr;
            // Each group of eight bits becomes a number and then a two-digit hex string, and the
            // first byte strToByte returns for it is stored. "10100000" gives 160 and "a0", and
            // "00000101" gives 5, padded to "05".
            for (int i = 0; i < strn.Length; i += 8)
            {
                str8 = strn.Substring(i, 8);
                ascnum = Convert.ToInt32(str8, 2);
                ascstr = Convert.ToString(ascnum, 16);
                while (ascstr.Length < 2) ascstr = '0' + ascstr;
                bt[i / 8] = mypub.strToByte(ascstr)[0];
            }
            return bt;
        }
        /// <summary>
        /// Renders a Chinese character in the same 36-byte layout. It is drawn twice, the second
        /// copy 16 pixels left of the first, so any part of the first drawing that would fall past
        /// column 15 reappears from column 0.
        /// </summary>
        private byte[] chsFontToByte(string w)
        {
            Bitmap bitmap = new Bitmap(16, 18);//上下空1左右空3
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);
            StringBuilder str = new StringBuilder();
            g.DrawString(w, word_font, System.Drawing.Brushes.Black, 6, 3);
            g.DrawString(w, word_font, System.Drawing.Brushes.Black, -10, 3);
            // The two inner loops together visit columns 15 down to 0, the same bit order as in
            // engNumFontToByte.
            for (int i = 0; i < 18; i++)
            {
                for (int j = 15; j > 11; j--)
                {
                    if (bitmap.GetPixel(j, i).GetBrightness() > 0.5f)
                        str.Append("0");
                    else
                        str.Append("1");
                }
                for (int j = 11; j > -1; j--)
                {
                    if (bitmap.GetPixel(j, i).GetBrightness() > 0.5f)
                        str.Append("0");
                    else
                        str.Append("1");
                }
            }
            g.Dispose();
            bitmap.Dispose();
            string strn = str.ToString();
            byte[] bt = new byte[strn.Length / 8];
            string str8;
            int ascnum;
            string ascstr;
            // Packed into bytes exactly as in engNumFontToByte.
            for (int i = 0; i < strn.Length; i += 8)
            {
                str8 = strn.Substring(i, 8);
                ascnum = Convert.ToInt32(str8, 2);
                ascstr = Convert.ToString(ascnum, 16);
                while (ascstr.Length < 2) ascstr = '0' + ascstr;
                bt[i / 8] = mypub.strToByte(ascstr)[0];
            }
            return bt;

        }
        /// <summary>
        /// Reads all of OSD_STREAM.txt and writes one 36-byte glyph per UTF-16 character to
        /// Font.dat in text order; line breaks and spaces are rendered too. A character from U+4E00
        /// to U+9FA5 goes through chsFontToByte and any other through engNumFontToByte. Example:
        /// "A中" followed by CR LF gives four glyphs, 144 bytes.
        /// </summary>
        private void make_OSD_Font()
        {
            StreamReader fileReader = new StreamReader(osd_string_path, Encoding.Default);
            FileStream fileStream = new FileStream(font_data_path, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fileStream);

            string strr = fileReader.ReadToEnd();
            Regex charReg = new Regex(@"^([\u4e00-\u9fa5]*)$");
            for (int i = 0; i < strr.Length; i++)
            {
                if (charReg.IsMatch(strr[i].ToString()))
                {
                    bw.Write(chsFontToByte(strr[i].ToString()));
                }
                else
                {
                    bw.Write(engNumFontToByte(strr[i].ToString()));
                }
            }
            fileReader.Close();
            bw.Close();
            fileStream.Close();
        }
        /// <summary>
        /// Runs mkfont.cmd and blocks the UI thread until it exits, with its console window shown.
        /// The bin button runs it after Font.dat is written.
        /// </summary>
        private void conv_Big_Endian()
        {
            Process p = new Process();
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = conv_font_path;
            processStartInfo.CreateNoWindow = false;
            p.StartInfo = processStartInfo;
            p.Start();
            p.WaitForExit();
        }
        #endregion
        /// <summary>
        /// Runs pick_words.bat the same way; the bin button runs it before make_OSD_Font reads
        /// OSD_STREAM.txt.
        /// </summary>
        private void pick_OSD_Words()
        {
            Process p = new Process();
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = pick_words_path;
            processStartInfo.CreateNoWindow = false;
            p.StartInfo = processStartInfo;
            p.Start();
            p.WaitForExit();
        }

        /// <summary>
        /// Writes bin to flash in chunks of unit bytes: importMemory loads each chunk into device
        /// memory at memAddr, then mem2Flash copies it to flash. It returns true only after the
        /// last whole chunk is written. A tail shorter than unit is not written, and a bin shorter
        /// than unit writes nothing and returns false.
        /// </summary>
        private bool write_flash(int unit, string offset, string memAddr, byte[] bin)
        {
            // mypub.wait is 200 during the transfer and is set back to the port's ReadTimeout in
            // finally.
            mypub.wait = 200;
            bool mark = false;
            if (bin == null)
            {
                return mark;
            }
            else
            {
                this.BeginInvoke(new EventHandler(delegate
                {
                }));
                try
                {
                    // The port and dciControl calls here are paired with the closing calls in
                    // finally, which run even when a chunk fails or an exception is thrown.
                    mypub.op_port("1010001804000000ff", 1);
                    mypub.dciControl(0, 0, 0, 0, 0x508);
                    mypub.dciControl(0, 0, 0, 0, 0x510);
                    mypub.dciControl(0, 0, 0, 0, 0x510);
                    // tries counts failures of both steps over the whole call, not per chunk, and
                    // the tenth failure in total ends the write. After each failure the port is
                    // closed and reopened.
                    int tries = 0;
                    bool failed = false;
                    for (int i = 0; i < bin.Length / unit && !failed; i++)
                    {
                        while (true)
                        {
                            mypub.uartBuffer.Clear();
                            mypub.uartReceivedData.Clear();
                            if (mypub.importMemory(unit, memAddr, bin, i * unit))
                            {
                                this.BeginInvoke(new EventHandler(delegate
                                {
                                }));
                                while (true)
                                {
                                    // The chunk's flash address is the base from strToHex plus i *
                                    // unit, written as eight hex digits: a base of 0x83000 with
                                    // unit 4096 and i = 2 gives "00085000".
                                    if (mypub.mem2Flash(unit, memAddr, Convert.ToString(mypub.strToHex("0x" + offset) + i * unit, 16).PadLeft(8, '0')))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (++tries > 9)
                                        {
                                            MessageBox.Show("mem2flash失败");
                                            failed = true;
                                            break;
                                        }
                                        else
                                        {
                                            mypub.uart.Close();
                                            mypub.uart.Open();
                                        }
                                    }
                                }
                                break;
                            }
                            else
                            {
                                // After a failed import, unit filler bytes from getTrashBin are
                                // sent before the port is reopened.
                                byte[] trash = mypub.getTrashBin(unit);
                                mypub.uart.Write(trash, 0, unit);
                                if (++tries > 9)
                                {
                                    MessageBox.Show("import memory失败");
                                    failed = true;
                                    break;
                                }
                                else
                                {
                                    mypub.uart.Close();
                                    mypub.uart.Open();
                                }
                            }
                        }
                        // mark is set only when the last whole chunk succeeds.
                        if (!failed && i == bin.Length / unit - 1)//final
                        {
                            mark = true;
                        }
                    }
                    if (mark)
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                        }));
                    }
                    else
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the transfer and shows its message with the port's read
                    // timeout. mark stays as it was, false unless the last chunk had already been
                    // written.
                    MessageBox.Show(ex.Message + " : " + mypub.uart.ReadTimeout.ToString() + " ms",
                        "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    this.BeginInvoke(new EventHandler(delegate
                    {
                    }));
                    mypub.dciControl(0, 0, 0, 0, 0x507);
                    mypub.dciControl(0, 0, 0, 0, 0x509);
                    mypub.op_port("1010001804000001ff", 1);
                    mypub.wait = mypub.uart.ReadTimeout;
                }
            }
            return mark;
        }
        /// <summary>
        /// Reads the whole file and pads it with zeros to a multiple of 4096 bytes: 5000 bytes give
        /// 5000 + 4096 - 904 = 8192, an exact multiple is unchanged, and an empty file gives an
        /// empty array.
        /// </summary>
        private byte[] get_OSD_Bin(string path)//flash每4KB的最后需要4字节保存校验码，写入时会由ROM自动添加校验码
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            int unit = 4096;
            long length = fs.Length;
            if (fs.Length % unit != 0)
                length = fs.Length + unit - fs.Length % unit;
            byte[] bin = new byte[length];
            for (int i = 0; i < fs.Length; i++)
            {
                bin[i] = br.ReadByte();
            }
            for (int i = 0; i < length - fs.Length; i++)
            {
                bin[fs.Length + i] = 0;
            }
            br.Close();
            fs.Close();
            return bin;
        }
        /// <summary>
        /// Clears mypub's serial buffers and histories. Then, only for the chip whose ispName is
        /// "52", it writes the three length slots and the three files.
        /// </summary>
        private void write_OSD_Flash()
        {
            mypub.uartHistory.Clear();
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();
            mypub.uartSent.Clear();
            mypub.uartPrintInfo.Clear();
            if (mypub.isp.ispName == "52")
            {

                byte[] osd_bin = get_OSD_Bin(osd_binary_path);
                byte[] f_bin = get_OSD_Bin(font_bin_path);
                byte[] l_bin = get_OSD_Bin(lang_bin_path);

                // Each file's length is first written into its 16-byte slot at 0x1050, 0x1060 and
                // 0x1070, then the files themselves at 0x83000, 0xA3000 and 0xB3000. The length is
                // the padded size in decimal digits, padded to eight characters (4 bytes) and then
                // with zeros to one whole 16-byte unit before strToByte. The length slots are
                // written before the data, so they are already stored even if a later data write fails.
                // The first write that fails, after showing its error, ends the whole job.
                if (!write_flash(16, "00001050", mypub.isp.flashBufferAddress, mypub.strToByte(osd_bin.Length.ToString().PadLeft(8, '0').PadRight(32, '0')))
                    || !write_flash(16, "00001060", mypub.isp.flashBufferAddress, mypub.strToByte(f_bin.Length.ToString().PadLeft(8, '0').PadRight(32, '0')))
                    || !write_flash(16, "00001070", mypub.isp.flashBufferAddress, mypub.strToByte(l_bin.Length.ToString().PadLeft(8, '0').PadRight(32, '0'))))
                    return;
                toolStripStatusLabel_prog.Text = "正在写入菜单...";
                // The bases leave 0x20000 bytes (128 KB) for the menu file before the font base,
                // and 0x10000 bytes (64 KB) for the font file before the language base.
                if (!write_flash(4096, "00083000", mypub.isp.flashBufferAddress, osd_bin)
                    || !write_flash(4096, "000a3000", mypub.isp.flashBufferAddress, f_bin)
                    || !write_flash(4096, "000b3000", mypub.isp.flashBufferAddress, l_bin))
                    return;

                toolStripStatusLabel_prog.Text = "完成";
                MessageBox.Show("菜单写入完成");
            }
            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Runs the build in its required order. node_list comes first because both later steps
        /// read it, then the string index, because make_OSD_Binary looks names up in string_index.
        /// The menu binary is written even without a font; only the font and flash steps need one.
        /// </summary>
        private void button_bin_Click(object sender, EventArgs e)
        {
            toolStripStatusLabel_prog.Text = "正在生成字符串索引...";
            treeViewToNodeList();//load the whole nodes to the node_list.
            make_OSD_StringIndex();
            toolStripStatusLabel_prog.Text = "正在生成菜单文件...";
            make_OSD_Binary();
            toolStripStatusLabel_prog.Text = "正在生成字库文件...";
            if (word_font == null)
            {
                MessageBox.Show("请选择字体", "警告");
            }
            else
            {
                pick_OSD_Words();
                make_OSD_Font();
                conv_Big_Endian();
                toolStripStatusLabel_prog.Text = "正在将数据写入Flash...";
                write_OSD_Flash();
            }
        }

        private void button_open_Click(object sender, EventArgs e)
        {

        }

        private void button_save_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "bin文件(*.bin)|*.bin|所有文件(*.*)|*.*";
            sfd.RestoreDirectory = true;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Font here resolves to a type of this program: System.Drawing.Font has no
            // parameterless constructor, and a type in the enclosing namespace is found before
            // those brought in by using directives.
            Font fontForm = new Font();
            fontForm.Show();
        }

        /// <summary>
        /// A cancelled dialog leaves word_font as it was.
        /// </summary>
        private void chooseFont()
        {
            if (fontDialog1.ShowDialog() == DialogResult.OK)
                word_font = fontDialog1.Font;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            chooseFont();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            Display display = new Display();
            display.Show();
        }

        /// <summary>
        /// Clears the static flag set in OSD_Load.
        /// </summary>
        private void OSD_FormClosing(object sender, FormClosingEventArgs e)
        {
            opened = false;
        }

        /// <summary>
        /// Reset button: rebuilds the menu tree as a lone root node.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            clean_OSD_Menu();
        }
    }
}
