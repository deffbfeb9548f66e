/*
 * Unit tests that pin down how Option values are built, read, converted and run through queued
 * pipelines. Tests queue steps with AndThen, AndThenCheck, AndThenIfElse or AndThenCaseCheck,
 * directly or inside a FuncBranch, and assert what Exec returns. Small int helpers keep results
 * easy to trace by hand, while Mark counts calls and Boom throws so tests can show which steps
 * were skipped.
 */
using System;
using System.Collections.Generic;
using GenTools;
using Xunit;

namespace GenTools.Tests
{
    public class OptionTests
    {
        /// <summary>
        /// Counts calls to Mark; xUnit creates a new instance for each test, so it starts at zero
        /// in every test.
        /// </summary>
        int marks;

        static Option<int> Inc(Option<int> o) { return Option.Some(Option.ReadValue(o) + 1); }
        static Option<int> Dbl(Option<int> o) { return Option.Some(Option.ReadValue(o) * 2); }
        static Option<int> Neg(Option<int> o) { return Option.Some(-Option.ReadValue(o)); }
        static Option<int> ToNone(Option<int> o) { return Option.None<int>(); }
        static Option<int> Boom(Option<int> o) { throw new InvalidOperationException("boom"); }
        Option<int> Mark(Option<int> o) { marks++; return o; }
        static bool IsEven(Option<int> o) { return Option.ReadValue(o) % 2 == 0; }
        static bool IsOdd(Option<int> o) { return !IsEven(o); }
        static bool IsBig(Option<int> o) { return Option.ReadValue(o) > 100; }

        /// <summary>
        /// Fails the test if the run recorded an exception, then reads the value.
        /// </summary>
        static int Value(Option<int> o)
        {
            Assert.Null(o.ExOption);
            return Option.ReadValue(o);
        }

        /// <summary>
        /// Appends the steps in the order given, so Branch(Inc, Dbl) on 4 gives 10; with no
        /// arguments it returns an empty branch.
        /// </summary>
        static FuncBranch<int> Branch(params Func<Option<int>, Option<int>>[] steps)
        {
            var b = new FuncBranch<int>();
            foreach (var s in steps)
                b.AndThen(s);
            return b;
        }

        /// <summary>
        /// Builds a fresh list on each call, using both the two-function and the tuple form of
        /// AddToCaseList. IsBig comes first, so a big even value is negated rather than
        /// incremented.
        /// </summary>
        static List<Tuple<Func<Option<int>, bool>, Func<Option<int>, Option<int>>>> Cases()
        {
            var cl = Option<int>.createCaseList();
            Option<int>.AddToCaseList(IsBig, Neg, cl);
            Option<int>.AddToCaseList(Tuple.Create<Func<Option<int>, bool>, Func<Option<int>, Option<int>>>(IsEven, Inc), cl);
            Option<int>.AddToCaseList(IsOdd, Dbl, cl);
            return cl;
        }

        [Fact]
        public void WrapAndRead()
        {
            int v;
            var some = Option.Some(5);
            Assert.True(some.MatchSome(out v));
            Assert.Equal(5, v);
            Assert.False(some.MatchNone());
            Assert.Equal(OptionType.Some, some.Tag);
            Assert.Equal(5, Option.ReadValue(some));

            var none = Option.None<int>();
            Assert.False(none.MatchSome(out v));
            Assert.True(none.MatchNone());
            Assert.Equal(OptionType.None, none.Tag);
            Assert.Throws<InvalidOperationException>(() => Option.ReadValue(none));
        }

        [Fact]
        public void Convert()
        {
            Func<Option<int>, Option<string>> show = o => Option.Some("n" + Option.ReadValue(o));
            Assert.Equal("n5", Option.ReadValue(OptionConvert<int, string>.Cont(show, Option.Some(5))));
            Assert.True(OptionConvert<int, string>.Cont(show, Option.None<int>()).MatchNone());

            // A throwing converter does not escape Cont; the result is None carrying the
            // exception.
            var failed = OptionConvert<int, string>.Cont(o => { throw new InvalidOperationException("bad"); }, Option.Some(5));
            Assert.True(failed.MatchNone());
            Assert.Equal("bad", failed.ExOption.Message);

            var nullF = OptionConvert<int, string>.Cont(null, Option.Some(5));
            Assert.True(nullF.MatchNone());
            Assert.NotNull(nullF.ExOption);
        }

        [Fact]
        public void ChainStopsAtNone()
        {
            Assert.Equal(8, Value(Option.Some(3).AndThen(Inc).AndThen(Dbl).Exec()));

            // ToNone ends the run, so Mark never runs and marks stays 0.
            Assert.True(Option.Some(3).AndThen(ToNone).AndThen(Mark).Exec().MatchNone());
            Assert.Equal(0, marks);

            var none = Option.None<int>();
            Assert.Same(none, none.Exec());
            // A None is returned as the same instance, while a Some with no queued steps gives
            // None.
            Assert.True(Option.Some(3).Exec().MatchNone());
        }

        [Fact]
        public void ExecClearsSteps()
        {
            var a = Option.Some(3);
            Assert.Equal(8, Value(a.AndThen(Inc).AndThen(Dbl).Exec()));
            // The earlier Exec cleared the queued steps, so this run gives None; the next line
            // shows a still holds 3, since Dbl yields 6.
            Assert.True(a.Exec().MatchNone());
            Assert.Equal(6, Value(a.AndThen(Dbl).Exec()));
        }

        [Fact]
        public void CheckWithEachOverload()
        {
            // The first step runs when the test holds: 4 is even, so Inc gives 5; 5 is odd, so Dbl
            // gives 10. Either side may be a function or a FuncBranch.
            Assert.Equal(5, Value(Option.Some(4).AndThenCheck(IsEven, Inc, Dbl).Exec()));
            Assert.Equal(10, Value(Option.Some(5).AndThenCheck(IsEven, Inc, Dbl).Exec()));
            Assert.Equal(10, Value(Option.Some(4).AndThenCheck(IsEven, Branch(Inc, Dbl), Neg).Exec()));
            Assert.Equal(11, Value(Option.Some(5).AndThenCheck(IsEven, Neg, Branch(Dbl, Inc)).Exec()));
            Assert.Equal(-5, Value(Option.Some(4).AndThenCheck(IsEven, Branch(Inc, Neg), Branch(Dbl)).Exec()));
            Assert.Equal(10, Value(Option.Some(5).AndThenCheck(IsEven, Branch(Inc, Neg), Branch(Dbl)).Exec()));
        }

        [Fact]
        public void CaseList_FirstHoldingTestWins()
        {
            var cl = Option<int>.createCaseList();
            Option<int>.AddToCaseList(IsBig, Neg, cl);
            Option<int>.AddToCaseList(IsEven, Inc, cl);
            Assert.Equal(5, Value(Option.Some(4).AndThenCaseCheck(cl).Exec()));
            // 200 is both big and even; IsBig is listed first, so Neg wins with -200, and 5,
            // matching no case, ends in None.
            Assert.Equal(-200, Value(Option.Some(200).AndThenCaseCheck(cl).Exec()));
            Assert.True(Option.Some(5).AndThenCaseCheck(cl).Exec().MatchNone());
        }

        [Fact]
        public void BranchCaseList()
        {
            var fl = Option<int>.createBranchCaseList();
            Option<int>.AddToCaseList(IsBig, null, Neg, fl);
            Option<int>.AddToCaseList(IsEven, null, Inc, fl);
            Assert.Equal(5, Value(Option.Some(4).AndThenCaseCheck(fl).Exec()));
            Assert.True(Option.Some(5).AndThenCaseCheck(fl).Exec().MatchNone());

            Func<int, Option<int>> run = n =>
            {
                var bl = Option<int>.createBranchCaseList();
                Option<int>.AddToCaseList(IsBig, Branch(Neg, Neg, Neg), null, bl);
                Option<int>.AddToCaseList(IsEven, Branch(Inc, Inc), null, bl);
                Option<int>.AddToCaseList(Tuple.Create<Func<Option<int>, bool>, FuncBranch<int>, Func<Option<int>, Option<int>>>(IsOdd, Branch(Dbl, Dbl), null), bl);
                return Option.Some(n).AndThenCaseCheck(bl).Exec();
            };
            // 4 is even, so Inc twice gives 6; 5 is odd, so Dbl twice gives 20; 200 is big, so Neg
            // three times gives -200.
            Assert.Equal(6, Value(run(4)));
            Assert.Equal(20, Value(run(5)));
            Assert.Equal(-200, Value(run(200)));

            var el = Option<int>.createBranchCaseList();
            // 4 is not big, so the empty branch is never chosen and the IsEven case gives 5.
            Option<int>.AddToCaseList(IsBig, new FuncBranch<int>(), null, el);
            Option<int>.AddToCaseList(IsEven, Branch(Inc), null, el);
            Assert.Equal(5, Value(Option.Some(4).AndThenCaseCheck(el).Exec()));
        }

        [Fact]
        public void BranchCaseWithBothThrows()
        {
            var bl = Option<int>.createBranchCaseList();
            Option<int>.AddToCaseList(IsEven, Branch(Inc), Dbl, bl);
            // Giving one case both a branch and a function makes AndThenCaseCheck itself throw,
            // before Exec.
            Assert.Throws<Exception>(() => Option.Some(4).AndThenCaseCheck(bl));
        }

        [Fact]
        public void LaterCaseCheckIsTriedOnItsOwn()
        {
            // Each case check tests the value it receives: IsEven turns 4 into 5, Inc makes 6, and
            // the second check again picks IsEven for 7.
            Assert.Equal(7, Value(Option.Some(4).AndThenCaseCheck(Cases()).AndThen(Inc).AndThenCaseCheck(Cases()).Exec()));
            // Inside the sub-branch the case check sees 5, which is odd, so Dbl gives 10; the next
            // line reaches 10 with the order reversed.
            Assert.Equal(10, Value(Option.Some(4).AndThenCaseCheck(Cases()).AndThen(new FuncBranch<int>().AndThenCaseCheck(Cases())).Exec()));
            Assert.Equal(10, Value(Option.Some(4).AndThen(new FuncBranch<int>().AndThenCaseCheck(Cases())).AndThenCaseCheck(Cases()).Exec()));
        }

        [Fact]
        public void IfElseWithEachOverload()
        {
            // The second step runs only when the first gives None, and it gets the original 4: Inc
            // then ToNone fails below, so Dbl yields 8, not 10.
            Assert.Equal(5, Value(Option.Some(4).AndThenIfElse(ToNone, Inc).Exec()));
            Assert.Equal(5, Value(Option.Some(4).AndThenIfElse(Inc, Dbl).Exec()));
            Assert.Equal(8, Value(Option.Some(4).AndThenIfElse(Branch(Inc, ToNone), Dbl).Exec()));
            Assert.Equal(9, Value(Option.Some(4).AndThenIfElse(ToNone, Branch(Dbl, Inc)).Exec()));
            Assert.Equal(-4, Value(Option.Some(4).AndThenIfElse(Branch(ToNone), Branch(Neg)).Exec()));
            Assert.Equal(10, Value(Option.Some(4).AndThenIfElse(Branch(Inc, Dbl), Branch(Neg)).Exec()));
        }

        [Fact]
        public void SubBranch()
        {
            var b = new FuncBranch<int>().AndThen(Inc).AndThenCheck(IsEven, Dbl, Neg).AndThenIfElse(ToNone, Inc).AndThenCaseCheck(Cases());
            // Traced from 3: Inc 4, even so Dbl 8, ToNone fails so Inc 9, odd so Dbl 18, then the
            // outer Inc 19.
            Assert.Equal(19, Value(Option.Some(3).AndThen(b).AndThen(Inc).Exec()));
        }

        [Fact]
        public void TraceListsStepsInOrder()
        {
            var trace = new List<string>();
            var a = Option.Some(4);
            a.TraceInfo += (s, e) => trace.Add(e.Trace);
            Assert.Equal(-9, Value(a.AndThen(Inc).AndThen(Branch(Dbl, Neg)).AndThenCheck(IsEven, Inc, Neg).Exec()));
            // Branch steps are traced one by one, and the check records its test name followed
            // only by the chosen step. From 4: 5, 10, -10, even, -9.
            Assert.Equal(new[] { "Inc", "Dbl", "Neg", "IsEven", "Inc" }, trace);
        }

        [Fact]
        public void ThrowingStepEndsRun()
        {
            var trace = new List<string>();
            var a = Option.Some(1);
            a.TraceInfo += (s, e) => trace.Add(e.Trace);
            Assert.Equal("boom", a.AndThen(Inc).AndThen(Boom).AndThen(Mark).Exec().ExOption.Message);
            // The throwing step is traced, then an entry with the exception message, and Mark
            // never runs.
            Assert.Equal(new[] { "Inc", "Boom", "Exception: boom" }, trace);

            var b = Option.Some(1);
            Assert.Equal("boom", b.AndThen(Boom).Exec().ExOption.Message);
            // The failed run still cleared its steps and kept 1, so Inc gives 2.
            Assert.Equal(2, Value(b.AndThen(Inc).Exec()));

            // A throw inside a branch stops the rest of the branch and the outer steps, so marks
            // stays 0.
            Assert.Equal("boom", Option.Some(1).AndThen(Inc).AndThen(Branch(Inc, Boom, Mark)).AndThen(Mark).Exec().ExOption.Message);
            Assert.Equal(0, marks);
        }
    }
}
