/*
 * Exposes a single read-write integer step total named ToplamAdim.
 */
namespace IvmeOlcer.Helpers
{
    public interface IBootStepCounter
    {
        int ToplamAdim { get; set; }
    }
}
