// Stand-in for CnControls (touch joystick package): CheckpointAnimation.cs has `using CnControls;` and uses
// nothing from it; this placeholder only makes the namespace exist.
namespace CnControls
{
	internal static class Placeholder
	{
	}
}
