/*
 * A two-member enum whose members are valued 0 and 1 in order.
 */
namespace Prironor.Main.ViewModel
{
    public enum BoolEnum
    {
        是,
        否
    }
}
