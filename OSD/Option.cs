/*
 * Option is a type "3" entry for a choice setting, with default and current values, an option
 * count, item controls, option name indices and a command code. getAllString lays these out as one
 * record, padding each list to ten slots so that later fields keep fixed offsets.
 */
using System;
using System.Collections.Generic;

namespace OSD {
    class Option : Command {
        private String cmd;
        private String def_val;
        private String cur_val;
        private String opt_count;
        private List<ItemCtrl> item;
        private List<String> opt_name_idx;
        public Option(String eng, String chs, String enable, String name_idx,
            String cmd, String def_val, String cur_val, String opt_count,
            List<ItemCtrl> item, List<String> opt_name_idx) 
            : base(eng, chs, "3", enable, name_idx) {
            this.cmd = cmd;
            this.def_val = def_val;
            this.cur_val = cur_val;
            this.opt_count = opt_count;
            // Both lists are kept by reference, so getitem returns the caller's list and setitem
            // changes it in place.
            this.item = item;
            this.opt_name_idx = opt_name_idx;
            for (int i = 0; i < this.opt_name_idx.Count; i++) {
                this.opt_name_idx[i] = opt_name_idx[i];
            }
        }
        public override String getAllString() {
            String s = type.PadLeft(8, '0') + enable.PadLeft(8, '0') + name_idx.PadLeft(8, '0') + 
                def_val.PadLeft(8, '0') + opt_count.PadLeft(8, '0') + cur_val.PadLeft(8, '0');
            int count = item.Count;
            for (int i = 0; i < item.Count; i++) {
                s += item[i].getAllString();
            }
            // Each missing item slot gets 32 zeros; with 3 items, 7 fills follow, for 320
            // characters in all.
            if (count < 10) {
                for (int i = 0; i < 10 - count; i++) {
                    s += "0".PadLeft(32, '0');
                }
            }   
            for (int i = 0; i < opt_name_idx.Count; i++) {
                s += opt_name_idx[i].PadLeft(8, '0');
            }
            if (opt_name_idx.Count < 10) {
                for (int i = 0; i < 10 - opt_name_idx.Count; i++) {
                    s += "0".PadLeft(8, '0');
                }
            }
            // With at most ten entries per list and values of at most 8 characters, 48 + 320 + 80
            // + 8 = 456, so PadRight adds nothing; longer input gives a longer string, since
            // PadRight never truncates.
            s += cmd.PadLeft(8, '0');
            return s.PadRight(456, '0');
        }
        public String getcmd() {
            return cmd;
        }

        public String getdef_val() {
            return def_val;
        }

        public String getcur_val() {
            return cur_val;
        }

        public List<ItemCtrl> getitem() {
            return item;
        }

        public List<String> getopt_name_idx() {
            return opt_name_idx;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException if index is outside the list.
        /// </summary>
        public void setitem(ItemCtrl i, int index) {
            item[index] = i;
        }
    }
}
