/*
 * Button is a type "1" entry whose record is type, enable, name index and command, each
 * zero-padded to 8 characters, then filled with zeros to 456.
 */
using System;

namespace OSD {
    class Button : Command {
        private String cmd;
        public Button(String eng, String chs, String enable, String name_idx, String cmd) 
            : base(eng, chs, "1", enable, name_idx) {
            this.cmd = cmd;
        }
        public override String getAllString() {
            return (type.PadLeft(8, '0') + enable.PadLeft(8, '0') + name_idx.PadLeft(8, '0') + cmd.PadLeft(8, '0')).PadRight(456, '0');
        }
        public String getcmd() {
            return cmd;
        }
    }
}
