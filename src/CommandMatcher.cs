/*
 * Matches a typed console line against a fixed sequence of command words and, on a match, hands
 * the remaining words to a handler. TryExecute splits the line on spaces and compares each leading
 * word case-insensitively through WordMatches. It then copies what is left into an argument array
 * and passes it to the handler's Execute. The nested handler types adapt that array to callbacks
 * taking no argument, one string, the whole array or one parsed int, and each checks the argument
 * count first.
 */
using System;

class CommandMatcher
{
    private string[] command_words;
    private string help_text;
    private CommandHandler _action;
    private bool suppress_output;
    private char[] separator_chars = new char[] { ' ' };

    public CommandMatcher(string[] words, string help_text, CommandHandler action, bool suppress_output = false)
    {
        command_words = words;
        this.help_text = help_text;
        this._action = action;
        this.suppress_output = suppress_output;
    }

    internal string Pattern
    {
        get { return string.Join(StringTable.Get(30841), command_words); }
    }

    internal string HelpText
    {
        get { return help_text; }
    }


    public bool TryExecute(string command)
    {
        // RemoveEmptyEntries collapses repeated spaces, so "set   speed 5" yields the same three
        // words as "set speed 5".
        string[] separated_words = command.Split(separator_chars, StringSplitOptions.RemoveEmptyEntries);

        // A line with fewer words than the pattern cannot match, and this check also keeps the
        // indexing in the loop below in range.
        if (separated_words.Length < command_words.Length)
        {
            return false;
        }

        for (int ind = 0; ind < command_words.Length; ind++)
        {
            if (!WordMatches(separated_words[ind].ToUpper(), command_words[ind].ToUpper()))
            {
                return false;
            }
        }

        // Example: pattern {SET, SPEED} and input "set speed 5 fast" give the arguments {"5",
        // "fast"}, while an input of exactly the pattern's length gives an empty array.
        string[] arguments_to_pass = new string[separated_words.Length - command_words.Length];

        System.Array.Copy(separated_words, command_words.Length, arguments_to_pass, 0, separated_words.Length - command_words.Length);

        if (!suppress_output)
        {
            LogWriter.Instance.WriteError("");
            LogWriter.Instance.WriteError(StringTable.Get(30633) + command);
        }

        // Returning true tells the caller the line was consumed, even when the handler then
        // rejects the argument count.
        _action.Execute(arguments_to_pass);
        return true;
    }

    private bool WordMatches(string separated_word, string command_word)
    {
        // A '[' marks where the required prefix ends. With the pattern word "Q[UIT]" the index is
        // 1, so "Q", "QU" and "QUIT" all match, and so does any other word starting with Q, since
        // only the first index characters are compared.
        int index = command_word.IndexOf('[');
        //Without a [ character the whole word has to match
        if (index == -1)
        {
            return separated_word == command_word;
        }

        //Otherwise return false if it's too short a string
        if (separated_word.Length < index)
        {
            return false;
        }

        return separated_word.ToUpper().Substring(0, index) == command_word.ToUpper().Substring(0, index);
    }

    public abstract class CommandHandler
    {
        internal abstract void Execute(string[] arguments);

        protected CommandHandler()
        {
        }
    }

    public class NoArgHandler : CommandHandler
    {
        private NoArgCallback callback;

        public NoArgHandler(NoArgCallback callback)
        {
            this.callback = callback;
        }

        internal override void Execute(string[] arguments)
        {
            // Extra arguments are only reported, and the callback still runs.
            if (arguments.Length != 0)
            {
                LogWriter.Instance.WriteError(StringTable.Get(24678));
            }

            callback();
        }

        public delegate void NoArgCallback();
    }

    public class SingleArgHandler : CommandHandler
    {
        private SingleArgCallback callback;

        public SingleArgHandler(SingleArgCallback callback)
        {
            this.callback = callback;
        }

        internal override void Execute(string[] arguments)
        {
            // Any count other than one is reported, and the callback is skipped.
            if (arguments.Length != 1)
            {
                LogWriter.Instance.WriteError(StringTable.Get(24641));
                return;
            }

            callback(arguments[0]);
        }

        public delegate void SingleArgCallback(string argument);
    }

    public class ArrayHandler : CommandHandler
    {
        private ArrayCallback callback;

        public ArrayHandler(ArrayCallback callback)
        {
            this.callback = callback;
        }

        internal override void Execute(string[] arguments)
        {
            // At least one argument is required, and any larger count is passed through unchanged.
            if (arguments.Length < 1)
            {
                LogWriter.Instance.WriteError(StringTable.Get(24726));
                return;
            }

            callback(arguments);
        }

        public delegate void ArrayCallback(string[] arguments);
    }

    public class IntHandler : CommandHandler
    {
        private IntCallback callback;

        public IntHandler(IntCallback callback)
        {
            this.callback = callback;
        }

        internal override void Execute(string[] arguments)
        {
            if (arguments.Length != 1)
            {
                LogWriter.Instance.WriteError(StringTable.Get(24801));
                return;
            }

            int value;

            // The same message is logged for a wrong count and for text that int.TryParse rejects,
            // such as "abc" or a number outside the int range.
            if (!int.TryParse(arguments[0], out value))
            {
                LogWriter.Instance.WriteError(StringTable.Get(24801));
                return;
            }

            callback(value);
        }

        public delegate void IntCallback(int value);
    }
}
