/*
 * Declares an internal class with no members, so it holds no state.
 */
namespace SolteDex.Classi
{
    class CGestorePoste
    {
    }
}
