/*
 * Builds a pipeline on Some(3), runs it with Exec and prints either the value or the recorded
 * exception message. Steps are only queued until Exec runs them, and the TraceInfo handler prints
 * each trace entry.
 */
using System;
using GenTools;

namespace GenTools.Example
{
    class Program
    {
        static Option<int> Inc(Option<int> o) { return Option.Some(Option.ReadValue(o) + 1); }
        static Option<int> Dbl(Option<int> o) { return Option.Some(Option.ReadValue(o) * 2); }
        static Option<int> Neg(Option<int> o) { return Option.Some(-Option.ReadValue(o)); }
        static bool IsEven(Option<int> o) { return Option.ReadValue(o) % 2 == 0; }

        static void Main()
        {
            var start = Option.Some(3);
            start.TraceInfo += (sender, e) => Console.WriteLine("trace: " + e.Trace);

            var branch = new FuncBranch<int>().AndThen(Dbl).AndThen(Inc);
            // Traced from 3: Inc gives 4, IsEven holds so the branch runs Dbl then Inc for 9, and
            // the last Dbl gives Some 18.
            var result = start.AndThen(Inc).AndThenCheck(IsEven, branch, Neg).AndThen(Dbl).Exec();

            int value;
            if (result.MatchSome(out value))
                Console.WriteLine("result: Some " + value);
            else
                Console.WriteLine("result: None" + (result.ExOption != null ? " (" + result.ExOption.Message + ")" : ""));
        }
    }
}
