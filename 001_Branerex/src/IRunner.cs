/*
 * Exposes Run with an optional silent flag, false unless passed, returning bool.
 */
namespace Branerex
{
    interface IRunner
    {
        bool Run(bool silent = false);
    }
}
