/*
 * Holds shared static Interpolation instances, one per curve type, for callers to reuse.
 */
namespace Assets.Scripts {
public class Interpolations {
  public static Interpolation linear = new Linear();
  public static Interpolation sine = new Sine();
  public static Interpolation sineIn = new SineIn();
  public static Interpolation sineOut = new SineOut();
}
}
