/*
 * Creates the game, runs its loop, then disposes of it on exit.
 */
namespace IxmeRio
{
    public static class Program
    {
        static void Main()
        {
            using (IxmeRio game = new IxmeRio())
                game.Run();
        }
    }
}
