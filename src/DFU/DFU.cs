/*
 * A single static DfuInitPacket shared across the program as the init command.
 */
namespace HexTools.DFU
{
    class Dfu
    {
        public static DfuInitPacket initCommand;
    }
}
