/*
 * Holds a level, a text and format arguments, all set only through the constructor; the Error,
 * Normal and Low factories pass their arguments straight through, and BuildEventsHandler marks the
 * build failed on any Error-level message.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public class BuildMessage
    {
        public BuildMessage(BuildMessageLevel level, string text, params object[] args)
        {
            Level = level;
            Text = text;
            Args = args;
        }

        public BuildMessageLevel Level { get; private set; }
        public string Text { get; private set; }
        public object[] Args { get; private set; }

        public static BuildMessage Error(string text, params object[] args)
        {
            return new BuildMessage(BuildMessageLevel.Error, text, args);
        }

        public static BuildMessage Normal(string text, params object[] args)
        {
            return new BuildMessage(BuildMessageLevel.Normal, text, args);
        }

        public static BuildMessage Low(string text, params object[] args)
        {
            return new BuildMessage(BuildMessageLevel.Low, text, args);
        }
    }
}
