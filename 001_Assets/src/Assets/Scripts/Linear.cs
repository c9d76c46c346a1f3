/*
 * Identity interpolation: apply returns its input unchanged, so 0.3 gives 0.3.
 */
namespace Assets.Scripts {
public class Linear : Interpolation
{
  public float apply(float f) {
    return f;
  }
}
}
