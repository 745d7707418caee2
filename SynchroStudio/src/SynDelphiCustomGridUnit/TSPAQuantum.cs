/*
 * Internal two-step size choice: SPASmall at 0 or SPALarge at 1.
 */
namespace SynDelphiCustomGridUnit
{
    enum TSPAQuantum
    {
        SPASmall, SPALarge
    }
}
