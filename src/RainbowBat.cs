/*
 * The rare rainbow bat that the jumper meets as a surprise: a bat, so it flies and dies as Enemy does.
 */
public class RainbowBat : Enemy {
}
