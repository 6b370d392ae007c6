using System;
using System.Collections.Generic;

namespace OSD {
    /// <summary>
    /// One menu of the OSD binary. Eight header fields of 8 characters (64 in all) are followed by
    /// the getAllString() record of each command. eng and chs are not written.
    /// </summary>
    class Menu {
        private String eng;
        private String chs;
        private String head;
        private String menu_idx;
        private String level;
        private String parent_idx;
        private String focus;
        private String cmd_count;
        private String name_idx;
        // Every caller passes "2".
        private String attr;
        private List<Command> cmds;
        public Menu(String eng, String chs, String head, String menu_idx, String level, String parent_idx,
            String focus, String cmd_count, String name_idx, String attr, List<Command> cmds) {
            this.eng = eng;
            this.chs = chs;
            this.head = head;
            this.menu_idx = menu_idx;
            this.level = level;
            this.parent_idx = parent_idx;
            this.focus = focus;
            this.cmd_count = cmd_count;
            this.name_idx = name_idx;
            this.attr = attr;
            this.cmds = cmds;
        }
        /// <summary>
        /// The hex text is read two digits per byte, most significant digit first, so each
        /// 8-character field becomes one big-endian word.
        /// </summary>
        public byte[] menuToBinary() {
            String s = head.PadLeft(8, '0') + menu_idx.PadLeft(8, '0') + level.PadLeft(8, '0') +
                parent_idx.PadLeft(8, '0') + focus.PadLeft(8, '0') + cmd_count.PadLeft(8, '0') +
                name_idx.PadLeft(8, '0') + attr.PadLeft(8, '0');
            for (int i = 0; i < cmds.Count; i++) {
                s += cmds[i].getAllString();
            }
            byte[] bytes = new byte[s.Length / 2];
            for (int i = 0; i < s.Length / 2; i++) {
                bytes[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        public String geteng() {
            return eng;
        }

        public String getchs() {
            return chs;
        }

        public String getfocus() {
            return focus;
        }
    }
}
