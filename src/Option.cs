/*
 * Option<T> is a Some/None value that also records a chain of steps and runs them on Exec. Builder
 * methods append entries to the current FuncBranch, a root branch created only for Some. Overloads
 * that take a FuncBranch register it in _funcbranches and add a placeholder delegate
 * (_nullStartPoint) to the parent, tagged with a bookmark number whose position in
 * _branchBookmarks leads to the branch Id. Exec runs the root's entries through ExecInternal,
 * which dispatches on each entry's kind name, while ExecSingle swaps a bookmarked placeholder for
 * a recursive run of its branch. A None or an exception between entries stops the run, and
 * afterwards every branch's steps and all bookmarks are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace GenTools
{
    public abstract class Option<T>
    {
        /// <summary>
        /// Handlers receive the method name of each function step before it runs, and "Exception: "
        /// plus the message when a step throws.
        /// </summary>
        public delegate void TraceEventHandler(Option<T> sender, OptionReportEventArgs e);

        public event TraceEventHandler TraceInfo;

        private OptionType tag;
        /// <summary>
        /// Set when a step throws during a run; while it is set, later steps are skipped.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// Branch that builder methods append to. BranchAdd switches it to a sub-branch and
        /// setBranchTrigger switches it back to the parent, so after each public call it is on the
        /// root again.
        /// </summary>
        FuncBranch<T> _funcbranch;

        /// <summary>
        /// Bookmark n, counted from 1, sits at index n - 1 and holds the branch Id plus its
        /// placeholder delegate.
        /// </summary>
        List<Tuple<Guid,MulticastDelegate>> _branchBookmarks;
        /// <summary>
        /// Every registered branch keyed by its Id, with the root at index 0, which is where Exec
        /// starts.
        /// </summary>
        List< KeyValuePair<Guid,FuncBranch<T>>> _funcbranches;

        public Exception ExOption { get { return _exception; } }
       
        public OptionType Tag { get { return tag; } }
        
        /// <summary>
        /// Only Some gets the root branch and the lists; a None has none of them, and Exec returns
        /// it at once.
        /// </summary>
        protected Option(OptionType tag)
        {
            this.tag = tag;
            if (tag == OptionType.Some)
            {
                _funcbranch = new FuncBranch<T>(null);
                _funcbranches = new List<KeyValuePair<Guid, FuncBranch<T>>>();
                _funcbranches.Add(new KeyValuePair<Guid,FuncBranch<T>>(_funcbranch.Id,_funcbranch));
                _branchBookmarks = new List<Tuple<Guid, MulticastDelegate>>();
            }   
        }

        /// <summary>
        /// Used by None, so the branch fields stay null.
        /// </summary>
        protected Option(OptionType tag, Exception ex)
        {
            this.tag = tag;
            if (ex != null)
                _exception = ex;
        }
        
        #region "Match process"
        public bool MatchNone()
        {
            return Tag == OptionType.None;
        }
     
        /// <summary>
        /// For None, value is set to default(T) and the result is false.
        /// </summary>
        public bool MatchSome(out T value)
        {
            if (Tag == OptionType.Some)
            {
                value = ((Some<T>)this).Value;
            }
            else
            {
                value = default(T);
            }

            return Tag == OptionType.Some;
        }

        #endregion

        protected Option<T> SetException(Exception ex)
        {
            _exception = ex;
            return this;
        }

        /// <summary>
        /// Identity function used as the placeholder delegate for a sub-branch.
        /// createTupleMCDNodeID recognizes it by its method name to attach the bookmark, and Report
        /// hides that name from the trace. Run with bookmark 0, it passes the value through
        /// unchanged.
        /// </summary>
        private Option<T> _nullStartPoint(Option<T> nullStart)
        {
           return nullStart;
        }

        /// <summary>
        /// Raises TraceInfo only when a handler is attached.
        /// </summary>
        void Report(string Info)
        {            
            if (TraceInfo != null)
                if (Info != "_nullStartPoint") //nur Progrommausführungstrace ausgeben
                {
                    OptionReportEventArgs e = new OptionReportEventArgs();
                    e.Trace = Info;
                    TraceInfo(this, e);
                }
        }
   
        /// <summary>
        /// Runs one function step or, when the step carries a bookmark, runs the steps of the
        /// bookmarked branch in place of the placeholder. Example: bookmark 1 reads
        /// _branchBookmarks[0], finds the branch with that Id in _funcbranches and passes its
        /// recorded steps to ExecInternal with the current value. The lists belong to the Option
        /// that Exec was called on, not to ret.
        /// </summary>
        Option<T> ExecSingle(Func<Option<T>, Option<T>> f, Option<T> ret, int Bookmark, ref bool success)
        {       

            // A value that already carries an exception is returned unchanged, and the step is
            // neither reported nor run.
            if (ret._exception != null)
            {
                return ret;
            }

            Report(f.Method.Name);

            if (Bookmark == 0)
                return f(ret);

            if (_branchBookmarks == null)
                return f(ret);

            if (_branchBookmarks.Count == 0)
                return f(ret);

            // A bookmark larger than the list count falls back to calling f directly.
            if (_branchBookmarks.Count >= Bookmark)
            {
                // Single throws unless exactly one branch has the Id; inside a run, ExecInternal's
                // catch stores that on the value. The nested run also ends with Success set to
                // false.
                return ExecInternal(_funcbranches.Single(x => x.Key == _branchBookmarks[Bookmark - 1].Item1).Value.McFuncDel, ret, ref success);
            }

            return f(ret);
        }

        /// <summary>
        /// Evaluates a check and pairs its result with the bookmark when one applies, or 0
        /// otherwise; ExecInternal uses only the bool. A value that already carries an exception
        /// counts as false, and the check is not called.
        /// </summary>
        Tuple<bool, int> ExecBoolSingle(Func<Option<T>, bool> f, Option<T> ret, int Bookmark)
        {
           
            if (ret._exception != null)
            {
                return Tuple.Create(false, 0);
            }

            Report(f.Method.Name);

            if (Bookmark == 0)
                return Tuple.Create(f(ret),0);
            
            if (_branchBookmarks == null)
                return Tuple.Create(f(ret), 0);

            if (_branchBookmarks.Count == 0)
                return Tuple.Create(f(ret), 0);

            if (_branchBookmarks.Count >= Bookmark)
            {
                return Tuple.Create(f(ret),Bookmark);
            }

            return Tuple.Create(f(ret),0);
        }
                
        /// <summary>
        /// Walks the recorded steps in order. Each entry is a kind name plus a list of (delegate,
        /// branch Id, bookmark) triples. Success tells that an entry of the current chain of
        /// consecutive case checks already matched.
        /// </summary>
        Option<T> ExecInternal(ArrayList mymcfuncdels, Option<T> ret, ref bool Success)
        {
            // Working state for the case-check scan: j walks the flattened pairs two items at a
            // time, and succ records whether a case in the current entry matched.
            int j = 0;
            int TempBM = 0;
            int Count = 0;
            bool succ = false;         

            try
            {
                foreach (var t in mymcfuncdels)
                {
                    // A None or an exception left by the previous entry ends the run, and the
                    // value is returned as it is.
                    if (ret.tag == OptionType.None)
                    {
                        Success = false;
                        return ret;
                    }

                    if (ret._exception != null)
                    {
                        Success = false;
                        return ret;
                    }

                    var x = (Tuple<string, List<Tuple<MulticastDelegate,Guid,int>>>)t;
                    // Any other entry ends a chain of case checks.
                    if (x.Item1 != "decideCaseCheck")
                        Success = false;

                    switch (x.Item1)
                    {
                        // A null delegate turns the value into None, which stops the run at the
                        // next entry.
                        case "AndThen":
                            var theF = (Func<Option<T>, Option<T>>)(x.Item2[0].Item1);
                            if (theF != null)
                                ret = ExecSingle(theF, ret,x.Item2[0].Item3,ref Success);
                            else
                                ret = new None<T>();
                            
                            break;
                        // Triples sit at fixed positions, with the test at 0, onTrue at 1 and
                        // onFalse at 2. Each has its own bookmark, so a branch placeholder in
                        // either arm runs its branch.
                        case "decideCheck":
                            var theTest = (Func<Option<T>, bool>)(x.Item2[0].Item1);
                            var theFirstF = (Func<Option<T>, Option<T>>)(x.Item2[1].Item1);
                            var theElseF = (Func<Option<T>, Option<T>>)(x.Item2[2].Item1);

                            TempBM = x.Item2[0].Item3;
                            var TempBM2 = x.Item2[1].Item3;
                            var TempBM3 = x.Item2[2].Item3;

                            if (theTest != null)
                            {
                                var retTuple = ExecBoolSingle(theTest,ret, TempBM);

                                if (retTuple.Item1)
                                {
                                    if (theFirstF != null)
                                       ret = ExecSingle(theFirstF, ret, TempBM2, ref Success);
                                    else
                                        ret = new None<T>();
                                }
                                else
                                {
                                    if (theElseF != null)
                                        ret = ExecSingle(theElseF, ret, TempBM3, ref Success);
                                    else
                                        ret = new None<T>();
                                }
                            }
                            else
                                ret = new None<T>();

                            break;
                        // Consecutive case-check entries form one chain. If an earlier entry in
                        // the chain already matched, this entry is skipped and Success stays set.
                        case "decideCaseCheck":
                            if (Success == true)
                                break;
                            else
                            {
                                // The foreach only bounds the number of rounds, while j does the
                                // indexing and a null check skips its pair. Example: four items
                                // give rounds at j = 0 and j = 2, then j = 4 equals Count and the
                                // scan stops.
                                Count = x.Item2.Count;
                                j = 0;
                                succ = false;
                                foreach (var t2 in x.Item2)
                                {
                                    if (j == Count)
                                        break;
                                    
                                    theTest = (Func<Option<T>, bool>)(x.Item2[j].Item1);
                                    theFirstF = (Func<Option<T>, Option<T>>)(x.Item2[j + 1].Item1);
                                    TempBM2 = x.Item2[j + 1].Item3;
                                    
                                    j = j + 2;

                                    if (theTest != null)
                                    {                                       
                                        // Checks here are called directly, so they are not
                                        // reported to TraceInfo.
                                        if (theTest(ret))
                                        {                                            
                                            ret = ExecSingle(theFirstF, ret, TempBM2, ref Success);
                                            succ = true;
                                            // Success is set after ExecSingle because a branch run
                                            // inside it ends by setting Success to false.
                                            Success = true;
                                            break;
                                        }
                                    }
                                    
                                }
                                // No case matched, so the value becomes None, which ends the run
                                // at the next entry.
                                if (succ==false)
                                {
                                    Success = false;
                                    ret = new None<T>();
                                }
                            }
                            break;
                        // tryFirst's result is kept unless it is None; in that case tryNext
                        // receives the value from before tryFirst, not tryFirst's None.
                        case "decideIfElse":                          
                            theFirstF = (Func<Option<T>, Option<T>>)(x.Item2[0].Item1);
                            theElseF = (Func<Option<T>, Option<T>>)(x.Item2[1].Item1);                          

                            TempBM2 = x.Item2[0].Item3;
                            TempBM3 = x.Item2[1].Item3;

                            if (theFirstF != null)
                            { 
                                var z = ExecSingle(theFirstF, ret, TempBM2, ref Success);
                                
                                if (z.MatchNone())
                                {
                                    if (theElseF != null)
                                        ret = ExecSingle(theElseF, ret, TempBM3, ref Success);
                                    else
                                        ret = new None<T>();
                                }
                                else
                                    ret = z;
                            }
                            else
                                ret = new None<T>();
                         
                            break;
                        default:
                            break;
                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception from a step, lookup or cast ends the loop; it is stored on the
                // current value, reported, and returned, so the caller can read it through
                // ExOption.
                ret._exception = ex;
                Report(@"Exception: " + ex.Message);
            }
            // A chain never reaches past this call, into the step that called it.
            Success = false;
            return ret;
        }

        /// <summary>
        /// A None returns itself, and a root with nothing recorded gives a new None.
        /// </summary>
        public Option<T> Exec()
        {
            bool success = false;

            if(MatchNone())
                return this;

            ArrayList mymcfuncdels = _funcbranches[0].Value.McFuncDel;

            if (mymcfuncdels == null)
            {               
                return new None<T>();
            }
    
            // The run starts on a copy, so an exception from a step is not stored on this Option.
            Option<T> res = ExecInternal(mymcfuncdels, new Some<T>(((Some<T>)this).Value), ref success);

            // Clearing every branch, including FuncBranch objects the caller passed in, means a
            // second Exec without new builder calls returns None.
            foreach (var x in _funcbranches)
            {
                if (x.Value.McFuncDel != null)
                {
                    x.Value.Clear();
                }
            }

            _branchBookmarks.Clear();

            return res;
        }        

        /// <summary>
        /// Appends to the current branch and returns this, so calls can be chained before Exec.
        /// </summary>
        public Option<T> AndThen(Func<Option<T>, Option<T>> onContinue)
        {            
            _funcbranch.AndThen(onContinue);
            return this;            
        }
        /// <summary>
        /// Registers the branch as a child of the current one and appends a bookmarked placeholder
        /// step that runs the branch's steps in its place; those steps are read from the branch
        /// object when Exec runs.
        /// </summary>
        public Option<T> AndThen(FuncBranch<T> onContinues)
        {           
            BranchAdd(onContinues);
            setBranchTrigger(onContinues);
            return this;
        }
        
        public Option<T> AndThenCheck(Func<Option<T>, bool> Check, Func<Option<T>, Option<T>> onTrue, Func<Option<T>, Option<T>> onFalse)
        {
            _funcbranch.AndThenCheck(Check, onTrue, onFalse);
            return this;
        }
        /// <summary>
        /// Builds the list in the order "decideCheck" reads: the check, the placeholder for
        /// onTrues, then onFalse. The empty kind only adds the placeholder, and the onFalse call
        /// records the entry.
        /// </summary>
        public Option<T> AndThenCheck(Func<Option<T>, bool> Check, FuncBranch<T> onTrues, Func<Option<T>, Option<T>> onFalse)
        {                     
            List<Tuple<MulticastDelegate, Guid,int>> mylist =_funcbranch.AddCheckPart(Check);
            BranchAdd(onTrues);            
            setBranchTrigger(onTrues,mylist,"");                      
            _funcbranch.AddDelegatePart(onFalse, mylist, "decideCheck");
            return this;
        }
        /// <summary>
        /// Here the onFalses placeholder is the last piece, so its call records the entry.
        /// </summary>
        public Option<T> AndThenCheck(Func<Option<T>, bool> Check, Func<Option<T>, Option<T>> onTrue, FuncBranch<T> onFalses)
        {
            List<Tuple<MulticastDelegate, Guid,int>> mylist = _funcbranch.AddCheckPart(Check);
            _funcbranch.AddDelegatePart(onTrue, mylist);
            BranchAdd(onFalses);
            setBranchTrigger(onFalses , mylist,"decideCheck");
            return this;
        }
        /// <summary>
        /// The two branches get consecutive bookmark numbers, and the second placeholder's call
        /// records the entry.
        /// </summary>
        public Option<T> AndThenCheck(Func<Option<T>, bool> Check, FuncBranch<T> onTrues, FuncBranch<T> onFalses)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = _funcbranch.AddCheckPart(Check);
            BranchAdd(onTrues);
            setBranchTrigger(onTrues, mylist,"");
            BranchAdd(onFalses);
            setBranchTrigger(onFalses, mylist, "decideCheck");
            return this;
        }

        public Option<T> AndThenCaseCheck (List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>> Checks)
        {
            _funcbranch.AndThenCaseCheck(Checks);
            return this;
        }
        /// <summary>
        /// A case with a non-empty branch adds its check and a bookmarked placeholder, while any
        /// other case adds its check and its function; a case that sets both throws. Each case
        /// records its own "decideCaseCheck" entry, and all of these entries refer to the same
        /// list, which at the end holds every pair. At run time the first entry scans all pairs,
        /// and after a match the later entries are skipped.
        /// </summary>
        public Option<T> AndThenCaseCheck(List<Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>> Checks)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = _funcbranch.getEmptyList();          
                        
            foreach (Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>> x in Checks)
            {
                if (x.Item2 != null && x.Item3 != null)
                    throw new Exception("In a case check use either an individual function or a Funcbranch but not both!");

                if (x.Item2 != null && x.Item2.McFuncDel != null && x.Item2.McFuncDel.Count > 0)
                {
                    var temp = new Func<Option<T>, Option<T>>(_nullStartPoint);

                    _funcbranch.AddDelegatePart(x.Item1, mylist);
                    x.Item2.Id = Guid.NewGuid();
                    x.Item2.ParentNode = _funcbranch;              
                    _funcbranches.Add(new KeyValuePair<Guid, FuncBranch<T>>(x.Item2.Id, x.Item2));
                    _branchBookmarks.Add(Tuple.Create(x.Item2.Id, (MulticastDelegate)temp));
                    _funcbranch.setAnchorBookMark(_branchBookmarks.Count, temp.Method.Name);
                    _funcbranch.AddDelegatePart(temp, mylist,"decideCaseCheck");            
                }                
                else
                {
                    _funcbranch.AddDelegatePart(x.Item1, mylist);
                    _funcbranch.AddDelegatePart(x.Item3, mylist, "decideCaseCheck");
                }
            }

            return this;            
        }

        public Option<T> AndThenIfElse(Func<Option<T>, Option<T>> tryFirst, Func<Option<T>, Option<T>> tryNext)
        {           
            _funcbranch.AndThenIfElse(tryFirst, tryNext);
            return this;
        }
        /// <summary>
        /// Pieces go in the order "decideIfElse" reads, with tryFirst at 0 and tryNext at 1; the
        /// call that adds the last piece records the entry.
        /// </summary>
        public Option<T> AndThenIfElse(FuncBranch<T> tryFirsts, Func<Option<T>, Option<T>> tryNext)
        {
            List<Tuple<MulticastDelegate,Guid,int>> mylist = _funcbranch.getEmptyList();           
            BranchAdd(tryFirsts);
            setBranchTrigger(tryFirsts, mylist, "");
            _funcbranch.AddDelegatePart(tryNext, mylist,"decideIfElse");
            return this;
        }
        public Option<T> AndThenIfElse(Func<Option<T>, Option<T>> tryFirst, FuncBranch<T> tryNexts)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = _funcbranch.getEmptyList();
            _funcbranch.AddDelegatePart(tryFirst,mylist);
            BranchAdd(tryNexts);
            setBranchTrigger(tryNexts, mylist, "decideIfElse");
            return this;
        }
        public Option<T> AndThenIfElse(FuncBranch<T> tryFirsts, FuncBranch<T> tryNexts)
        {
            List<Tuple< MulticastDelegate,Guid,int>> mylist = _funcbranch.getEmptyList();
            BranchAdd(tryFirsts);
            setBranchTrigger(tryFirsts, mylist, "");
            BranchAdd(tryNexts);
            setBranchTrigger(tryNexts, mylist, "decideIfElse");
            return this;
        }

        #region "Helper functions"
        public static List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>> createCaseList()
        {
            return new List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>>();
        }
        public static List<Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>> createBranchCaseList()
        {
            return new List<Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>>();
        }

        /// <summary>
        /// Appends one case of check, branch and function; AndThenCaseCheck rejects a case in which
        /// both the branch and the function are set.
        /// </summary>
        public static void AddToCaseList(Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>> CaseTuple, List<Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>> caseList)
        {
            if (caseList == null)
                caseList = createBranchCaseList();

            caseList.Add(CaseTuple);
        }
        public static void AddToCaseList(Func<Option<T>, bool> Check, FuncBranch<T> onContinues, Func<Option<T>, Option<T>> onContinue, List<Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>> caseList)
        {
            if (caseList == null)
                caseList = createBranchCaseList();

            caseList.Add(new Tuple<Func<Option<T>, bool>, FuncBranch<T>, Func<Option<T>, Option<T>>>(Check, onContinues, onContinue));
        }

        public static void AddToCaseList(Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>> CaseTuple, List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>> caseList)
        {
            if (caseList == null)
                caseList = createCaseList();

            caseList.Add(CaseTuple);
        }
        public static void AddToCaseList(Func<Option<T>, bool> Check, Func<Option<T>, Option<T>> onContinue, List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>> caseList)
        {
            if (caseList == null)
                caseList = createCaseList();

            caseList.Add(new Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>(Check, onContinue));
        }
        #endregion

        #region "Branchen Management"
        /// <summary>
        /// Gives the branch a fresh Id (so a branch reused in another call gets a new one), makes
        /// the current branch its parent, registers it and makes it current. A setBranchTrigger
        /// call must follow to switch back to the parent.
        /// </summary>
        void BranchAdd(FuncBranch<T> FuncBranch)
        {
            FuncBranch.Id = Guid.NewGuid();
            FuncBranch.ParentNode = _funcbranch;            
            _funcbranches.Add(new KeyValuePair<Guid, FuncBranch<T>>(FuncBranch.Id, FuncBranch));
            _funcbranch = FuncBranch;
        }

        /// <summary>
        /// Switches back to the parent, appends a bookmark numbered with the new list count, arms
        /// that number on the parent for the _nullStartPoint name, then adds the placeholder as an
        /// AndThen entry, which consumes the bookmark. Example: with no earlier bookmarks the
        /// branch becomes bookmark 1, which ExecSingle reads back from index 0.
        /// </summary>
        void setBranchTrigger(FuncBranch<T> FuncBranch)
        {
            var temp = new Func<Option<T>, Option<T>>(_nullStartPoint);
            Guid myguid = FuncBranch.Id;
            _funcbranch = FuncBranch.ParentNode;
            _branchBookmarks.Add(Tuple.Create(myguid, (MulticastDelegate)temp));
            _funcbranch.setAnchorBookMark(_branchBookmarks.Count, temp.Method.Name);
            _funcbranch.AndThen(temp);
        }

        void setBranchTrigger(FuncBranch<T> FuncBranch, List<Tuple<MulticastDelegate, Guid, int>> mylist, Func<Option<T>, bool> Trigger)
        {
            var temp = new Func<Option<T>, Option<T>>(_nullStartPoint);
            Guid myguid =FuncBranch.Id;
            _funcbranch = FuncBranch.ParentNode;
            _branchBookmarks.Add(Tuple.Create(myguid, (MulticastDelegate)temp));
            _funcbranch.setAnchorBookMark(_branchBookmarks.Count, temp.Method.Name);                       
            _funcbranch.AddDelegatePart(Trigger, mylist);
        }

         /// <summary>
         /// Same steps, but the placeholder goes into the entry list being built; with an empty
         /// Finish the entry stays open for more pieces, and otherwise it is recorded under that
         /// kind.
         /// </summary>
         void setBranchTrigger(FuncBranch<T> FuncBranch, List< Tuple<MulticastDelegate,Guid,int>> mylist,string Finish)
        {
            var temp = new Func<Option<T>, Option<T>>(_nullStartPoint);
            Guid myguid = FuncBranch.Id;
            _funcbranch = FuncBranch.ParentNode;
            _branchBookmarks.Add(Tuple.Create(myguid, (MulticastDelegate)temp));
            _funcbranch.setAnchorBookMark(_branchBookmarks.Count, temp.Method.Name);    
            if(string.IsNullOrEmpty(Finish))
            _funcbranch.AddDelegatePart(temp, mylist);
            else
            _funcbranch.AddDelegatePart(temp, mylist,Finish);
        }

        #endregion
    }
}     
