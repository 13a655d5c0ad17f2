/*
 * Each member's numeric value equals the first number in its name.
 */
namespace Lorrerex.WebUtil
{
    public enum Screen
    {
        W800H600 = 800,
        W1024H768 = 1024,
         W1280H800=1280
    }
}
