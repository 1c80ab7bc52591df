using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace DongleUpdateRTK.Dll
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct COMPONENT_INFO_HEADER
    {
        public byte componentCount;
        public ushort reserved0;

        /// <summary>
        /// Holds packed fields: protocolRevision in bits 0-3, reserved1 in bits 4-6 and
        /// extensionFlag in bit 7. For example, 0x85 gives revision 5 and flag 1.
        /// </summary>
        public uint bitvector1;
        public uint protocolRevision
        {
            get
            {
                return (bitvector1 & 0x0000000F) >> 0;
            }
            set
            {
                // Setters only OR bits in, so a field cannot be lowered without clearing
                // bitvector1 first. Values wider than the field spill into the higher fields.
                bitvector1 |= (value << 0);
            }
        }

        public uint reserved1
        {
            get
            {
                return (bitvector1 & 0x00000070) >> 4;
            }
            set
            {
                bitvector1 |= (value << 4);
            }
        }

        public uint extensionFlag
        {
            get
            {
                return (bitvector1 & 0x00000080) >> 7;
            }
            set
            {
                bitvector1 |= (value << 7);
            }
        }
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Anonymous_719a9375_768f_40d1_9a29_ae4a758af809
    {
        /// <summary>
        /// Bits 0-1 hold bank, bits 2-3 budRole and bits 4-7 vendorSpecific0. For example, 0x36
        /// gives bank 2, budRole 1 and vendorSpecific0 3.
        /// </summary>
        public uint bitvector1;
        public uint bank
        {
            get
            {
                return (bitvector1 & 0x00000003) >> 0;
            }
            set
            {
                bitvector1 |= (value << 0);
            }
        }

        public uint budRole
        {
            get
            {
                return (uint)((bitvector1 & 0x0000000C) >> 2);
            }
            set
            {
                bitvector1 |= (value << 2);
            }
        }

        public uint vendorSpecific0
        {
            get
            {
                return (uint)((bitvector1 & 0x000000F0) >> 4);
            }
            set
            {
                bitvector1 |= (value << 4);
            }
        }

        public byte componentId;
        public byte platformId;
        public byte vendorSpecific1;
    }
}
