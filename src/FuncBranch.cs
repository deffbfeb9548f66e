/*
 * Records a sequence of steps that Option<T> runs later. Each step is stored in _mcfuncdels as a
 * kind name ("AndThen", "decideCheck", "decideCaseCheck" or "decideIfElse") paired with a list of
 * (delegate, branch Id, bookmark) triples, and Option<T>.ExecInternal reads those triples by
 * position. The public builder methods return the branch itself, so a caller can chain steps on a
 * branch before handing it to Option<T>. The internal AddCheckPart and AddDelegatePart methods let
 * Option<T> assemble one entry piece by piece. A pending bookmark set by setAnchorBookMark is
 * attached to the next delegate whose method name matches, which is how a placeholder step is
 * linked to a sub-branch.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GenTools
{
    public class FuncBranch<T>
    {
        FuncBranch<T> _parentnode;
        internal Guid Id { get; set; } 
        /// <summary>
        /// Pending bookmark number; 0 means none is pending.
        /// </summary>
        private int _bookmark { get; set; }  
        /// <summary>
        /// Method name that the pending bookmark waits for.
        /// </summary>
        private string _funcName { get; set; }   
          
        /// <summary>
        /// Recorded steps; null until the first step is added through GetFunc, and reset to null by
        /// Clear.
        /// </summary>
        ArrayList _mcfuncdels = null;

        /// <summary>
        /// Id stays Guid.Empty here until Option&lt;T&gt; registers the branch and assigns one.
        /// </summary>
        public FuncBranch()
        {
            _parentnode = null;
        }

        internal FuncBranch<T> ParentNode
        { get { return _parentnode; } set { _parentnode = value; } }

        internal FuncBranch(FuncBranch<T> ParentNode)
        {
            _parentnode = ParentNode;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Returns null when nothing is recorded; readers check for that, while writers go through
        /// GetFunc, which creates the list.
        /// </summary>
        internal ArrayList McFuncDel
        {
            get
            {
                return _mcfuncdels;
            }
        }
       
        internal ArrayList GetFunc
        {
            get
            {
                if (_mcfuncdels == null)
                {
                    _mcfuncdels = new ArrayList();
                }
                return _mcfuncdels;
            }
        }
        /// <summary>
        /// Option&lt;T&gt;.Exec calls this on every registered branch after a run, so recorded
        /// steps run once.
        /// </summary>
        internal void Clear()
        {
            _mcfuncdels = null;
        }

        /// <summary>
        /// A bookmark is attached only when one is pending and the delegate's method name equals
        /// the stored name; the pending state is then cleared, so only one delegate gets it.
        /// Example: after setAnchorBookMark(2, "_nullStartPoint"), a delegate bound to
        /// _nullStartPoint is tagged 2 and _bookmark returns to 0, while any other delegate is
        /// tagged 0.
        /// </summary>
        internal Tuple<MulticastDelegate, Guid, int> createTupleMCDNodeID(MulticastDelegate TheDelegate)
        {
            int TempBM = _bookmark;

            if (TempBM == 0)
            {
                return Tuple.Create(TheDelegate, Id,0);
            }
            
            if (TheDelegate.Method.Name == _funcName)
            {
                _bookmark = 0;
                _funcName = "";
                return Tuple.Create(TheDelegate, Id, TempBM);
            }

            return Tuple.Create(TheDelegate, Id, 0);
        }


        /// <summary>
        /// Arms a one-shot bookmark that the next matching createTupleMCDNodeID call consumes;
        /// Option&lt;T&gt; calls it just before adding its placeholder delegate.
        /// </summary>
        internal void setAnchorBookMark(int BookmarkNr, string FuncName)
        {
            _bookmark = BookmarkNr;
            _funcName = FuncName;
        }
          
        /// <summary>
        /// One entry with a single delegate, through which ExecInternal passes the current value.
        /// </summary>
        public FuncBranch<T> AndThen(Func<Option<T>, Option<T>> onContinue)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = new List<Tuple<MulticastDelegate, Guid, int>>();
            mylist.Add(createTupleMCDNodeID(onContinue));
            GetFunc.Add(Tuple.Create("AndThen", mylist));

            return this;
        }
     
        /// <summary>
        /// Adds a piece to an entry under construction without recording the entry yet.
        /// </summary>
        internal void AddDelegatePart(Func<Option<T>, bool> theDelegate, List< Tuple< MulticastDelegate,Guid,int>> mylist)
        {
            mylist.Add(createTupleMCDNodeID(theDelegate));
        }

        internal void AddDelegatePart(Func<Option<T>, Option<T>> theDelegate, List<Tuple< MulticastDelegate, Guid, int>> mylist)
        {
            mylist.Add(createTupleMCDNodeID(theDelegate));
        }

        /// <summary>
        /// These overloads also record the finished list under the kind name in Finish, so the call
        /// with Finish must add the last piece.
        /// </summary>
        internal void AddDelegatePart(Func<Option<T>, bool> theDelegate, List<Tuple< MulticastDelegate, Guid, int>> mylist,string Finish)
        {
            mylist.Add(createTupleMCDNodeID(theDelegate));
            GetFunc.Add(Tuple.Create(Finish, mylist));
        }

        internal void AddDelegatePart(Func<Option<T>, Option<T>> theDelegate, List<Tuple< MulticastDelegate, Guid,int>> mylist, string Finish)
        {
            mylist.Add(createTupleMCDNodeID(theDelegate));
            GetFunc.Add(Tuple.Create(Finish, mylist));
        }

        /// <summary>
        /// Puts the check at index 0, where the "decideCheck" case reads it.
        /// </summary>
        internal List<Tuple<MulticastDelegate, Guid, int>> AddCheckPart(Func<Option<T>, bool>  Check)
        {
            return new List<Tuple< MulticastDelegate, Guid, int>> { createTupleMCDNodeID(Check) };
        }

        internal List<Tuple<MulticastDelegate, Guid, int>> getEmptyList()
        {
            return new List<Tuple<MulticastDelegate, Guid, int>>();
        }
         
        /// <summary>
        /// The order test, onTrue, onFalse matches indices 0, 1 and 2 read by the "decideCheck"
        /// case.
        /// </summary>
        public FuncBranch<T> AndThenCheck(Func<Option<T>, bool> Check, Func<Option<T>, Option<T>> onTrue, Func<Option<T>, Option<T>> onFalse)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = new List<Tuple<MulticastDelegate, Guid, int>>();
            mylist.Add(createTupleMCDNodeID(Check));
            mylist.Add(createTupleMCDNodeID(onTrue));
            mylist.Add(createTupleMCDNodeID(onFalse));
            GetFunc.Add(Tuple.Create("decideCheck", mylist));
            return this;
            
        }
        /// <summary>
        /// Flattens the cases into alternating items, with each check at an even index and its
        /// function right after it, in list order. At run time the first check that returns true
        /// picks its function. An empty Checks gives an empty list, which matches nothing and
        /// yields None.
        /// </summary>
        public FuncBranch<T> AndThenCaseCheck(List<Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>>> Checks)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = new List<Tuple<MulticastDelegate, Guid, int>>();
       
            foreach (Tuple<Func<Option<T>, bool>, Func<Option<T>, Option<T>>> x in Checks)
            {
                mylist.Add(createTupleMCDNodeID(x.Item1));
                mylist.Add(createTupleMCDNodeID(x.Item2));               
            }
            GetFunc.Add(Tuple.Create("decideCaseCheck", mylist));
           
            return this;
        }

        /// <summary>
        /// At run time tryNext runs only if tryFirst returns None, and it receives the value that
        /// tryFirst received.
        /// </summary>
        public FuncBranch<T> AndThenIfElse(Func<Option<T>, Option<T>> tryFirst, Func<Option<T>, Option<T>> tryNext)
        {
            List<Tuple<MulticastDelegate, Guid, int>> mylist = new List<Tuple<MulticastDelegate, Guid, int>>();
            mylist.Add(createTupleMCDNodeID(tryFirst));
            mylist.Add(createTupleMCDNodeID(tryNext));
            GetFunc.Add(Tuple.Create("decideIfElse", mylist));
            return this;
        }
    }
}
