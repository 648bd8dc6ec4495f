namespace Prironor.Main.View
{
}
