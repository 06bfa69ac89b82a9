/// <summary>
/// Something that flashes another material for a moment: the hero when its cube charges refill,
/// the crow when the hero touches it.
/// </summary>
public interface IColorShader
{
	void ColorFlash ();
}
