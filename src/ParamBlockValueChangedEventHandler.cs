/*
 * Declares a callback receiving a PlcContainer sender and a PlcContainerFunctionBlock.
 */
namespace DriveSupport
{
    public delegate void ParamBlockValueChangedEventHandler(PlcContainer sender, PlcContainerFunctionBlock block);
}
