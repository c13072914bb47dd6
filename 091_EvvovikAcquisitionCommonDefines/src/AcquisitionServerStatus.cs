/*
 * Holds a tree of named status nodes for an acquisition server, each with a state, progress,
 * message and details plus its own lists of errors, infos and child statuses. Lookups and removals
 * by name search a node's own list first and then descend depth-first into the children. Adding a
 * failed child copies that child's errors into the parent and marks the parent as failed. List
 * access goes through a per-instance lock object, and recursive calls take a child's lock while
 * the parent's is held. The list getters and the copy constructor hand out copies built entry by
 * entry, while the by-name getters return the stored instances. Progress is reported either as a
 * one-level average that skips negative values or as a recursive average over the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    [DataContract]
    public class AcquisitionServerStatus
    {
        /// <summary>
        /// 
        /// </summary>
        [field: NonSerialized]
        private Object _thisLock = new Object();

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "SubStateList")]
        [DataMember]
        private List<AcquisitionServerStatus> _subStateList;

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ErrorList")]
        [DataMember]
        private List<AcquisitionServerError> _errorList;

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "InfoList")]
        [DataMember]
        private List<AcquisitionServerInfo> _infoList;

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Name")]
        [DataMember]
        public String Name
        {
            // Name is the key for every by-name lookup, removal and replacement in the tree.
            // Matching uses the ordinal, case-sensitive string ==, so "Detector" and "detector"
            // are different nodes and two null names match.
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "State")]
        [DataMember]
        public State State
        {
            // Apart from the constructors, the class itself only ever assigns failure here: in
            // AddError, in SetErrorList with a non-empty list, and in AddSubStatus with a failed
            // sub-state. Nothing in the class moves it back from failure.
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "CurrentOrderId")]
        [DataMember]
        public Guid CurrentOrderId
        {
            // Only the copy constructor sets this, so it stays Guid.Empty until a caller assigns
            // it.
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Progress")]
        [DataMember]
        public double Progress
        {
            // For a node without children, both progress methods return this value rounded.
            // GetProgress leaves a child out of its average when this value is negative, but
            // GetCompleteProgress still counts it.
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Message")]
        [DataMember]
        public String Message
        {
            // The name-only and parameterless constructors start this and Details as String.Empty,
            // and both text methods print them unchanged.
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Details")]
        [DataMember]
        public String Details
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [OnDeserializing]
        private void InitThisLock(StreamingContext context)
        {
            // Serializers that create the object without running constructors or field
            // initializers would leave _thisLock null, since it is excluded from serialization.
            // This callback runs before the members are filled, so every later lock statement has
            // an object.
            if (_thisLock == null)
            {
                _thisLock = new Object();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public AcquisitionServerStatus()
            : this(string.Empty)
        {            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public AcquisitionServerStatus(String name)
            : this(name, State.unknown, String.Empty, String.Empty)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <param name="message"></param>
        /// <param name="details"></param>
        /// <param name="progress"></param>
        public AcquisitionServerStatus(String name, State state, String message, String details, double progress = 0d)
        {
            // The lists start empty rather than null, so the Add methods and the list getters can
            // use them without checks. The parameterless constructor ends here with an empty name,
            // State.unknown, empty message and details, and Progress 0.
            _subStateList = new List<AcquisitionServerStatus>();
            _errorList = new List<AcquisitionServerError>();
            _infoList = new List<AcquisitionServerInfo>();

            Name = name;
            State = state;
            Message = message;
            Details = details;
            Progress = progress;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="status"></param>
        public AcquisitionServerStatus(AcquisitionServerStatus status)
        {
            CurrentOrderId = status.CurrentOrderId;
            Details = status.Details;
            Message = status.Message;
            Name = status.Name;
            Progress = status.Progress;
            State = status.State;
            // Each list is rebuilt from newly constructed entries, and GetSubStateList copies
            // every child through this same constructor. The new node therefore owns new lists and
            // new entry objects down its whole subtree.
            _errorList = status.GetErrorList();
            _infoList = status.GetInfoList();
            _subStateList = status.GetSubStateList();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="subState"></param>
        public void AddSubStatus(AcquisitionServerStatus subState)
        {
            // A sub-state with the same name is removed first, following the rules of
            // RemoveSubStateByName, so adding it again replaces it instead of duplicating it. An
            // error and an info carrying the sub-state's name are removed as well.
            RemoveSubStateByName(subState.Name);
            //Remove old error
            RemoveErrorByName(subState.Name);
            RemoveInfoByName(subState.Name);

            lock (_thisLock)
            {
                //Add the errors of the subState
                if (subState.State == State.failure)
                {
                    // Only a failed sub-state passes errors upward: each of its errors is
                    // rewrapped with the sub-state's name and appended here, and this node becomes
                    // failed. For example, adding a failed "Detector" with two errors adds two
                    // errors here and sets State to failure. A sub-state in any other state adds
                    // none and leaves this node's State as it was.
                    IEnumerable<AcquisitionServerError> errorList =
                        subState.GetErrorList().ConvertAll(x => new AcquisitionServerError(subState.Name, x));
                    _errorList.AddRange(errorList);
                    State = State.failure;
                }
                // A copy is stored, so later changes to the passed object are not seen here, and
                // GetSubStateByName returns this copy rather than the caller's object.
                _subStateList.Add(new AcquisitionServerStatus(subState));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetSubStateIndexByName(String name)
        {
            // Returns the index of the first direct child with this name. It returns -1 when there
            // is no match, when the list is null or empty, or when the scan throws; grandchildren
            // are not searched.
            if ((_subStateList == null) || (_subStateList.Count == 0))
            {
                return -1;
            }

            int ret = -1;
            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        if (_subStateList[indexer].Name == name)
                        {
                            ret = indexer;
                            break;
                        }
                    }
                }
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AcquisitionServerStatus GetSubStateByName(String name)
        {
            // Searches depth-first: each child is checked, then its whole subtree, before the next
            // sibling. With children A (which holds X) and X, the X nested under A is found first.
            // The stored instance is returned, not a copy, and null means no match, an empty list
            // or an exception.
            if ((_subStateList == null) || (_subStateList.Count == 0))
            {
                return null;
            }

            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerStatus subState = _subStateList[indexer];
                        if (subState.Name == name)
                        {
                            return (subState);
                        }

                        AcquisitionServerStatus ret = subState.GetSubStateByName(name);
                        if ((ret != null) && (ret.Name == name))
                        {
                            return ret;
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void RemoveSubStateByName(String name)
        {
            // Walks the children in order. A direct child with the name is removed and the walk
            // stops. Each earlier child without that name is searched recursively first, so
            // matches nested in earlier siblings are removed too, while children after the first
            // direct match are not visited. Exceptions are swallowed.
            if ((_subStateList == null) || (_subStateList.Count == 0))
            {
                return;
            }

            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerStatus subState = _subStateList[indexer];
                        if (subState.Name == name)
                        {
                            // RemoveSubState takes the lock already held here; Monitor locks
                            // re-enter on the same thread, so this does not block.
                            RemoveSubState(indexer);
                            return;
                        }
                        subState.RemoveSubStateByName(name);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public List<AcquisitionServerError> GetErrorList()
        {
            // The result is a new list of newly constructed errors, so a caller can change it
            // without touching this node's list.
            lock (_thisLock)
            {
                return _errorList.ConvertAll(x => new AcquisitionServerError(x));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="errorList"></param>
        public void SetErrorList(List<AcquisitionServerError> errorList)
        {
            // A null list is refused with ArgumentNullException, while an empty list is accepted.
            if (errorList == null)
            {
                throw new ArgumentNullException("errorList", "SetErrorList");
            }
            lock (_thisLock)
            {
                // The caller's list object itself is stored, not a copy, so later changes the
                // caller makes to it show up in this node.
                _errorList = errorList;

                // A non-empty list marks this node failed, but an empty list leaves State
                // unchanged.
                if (errorList.Count > 0)
                {
                    State = State.failure;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="error"></param>
        public void AddError(AcquisitionServerError error)
        {
            // An existing error with the same name is removed first, taking the first match at
            // this level or otherwise searching the sub-states. Then a copy of the new error is
            // appended and State becomes failure.
            RemoveErrorByName(error.Name);
            lock(_thisLock)
            {
                _errorList.Add(new AcquisitionServerError(error));
                State = State.failure;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetErrorIndexByName(String name)
        {
            // Unlike GetSubStateIndexByName, the loop does not break, so with duplicate names it
            // returns the index of the last match. It returns -1 for no match, an empty or null
            // list, or an exception.
            if ((_errorList == null) || (_errorList.Count == 0))
            {
                return -1;
            }

            int ret = -1;
            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _errorList.Count; indexer++)
                    {
                        if (_errorList[indexer].Name == name)
                        {
                            ret = indexer;
                        }
                    }
                }
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AcquisitionServerError GetErrorByName(string name)
        {
            // Searches this node's own errors first and then each child's tree in order, so an
            // error here takes precedence over a same-named one below. The stored instance is
            // returned.
            if (_errorList == null)
            {
                return null;
            }

            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _errorList.Count; indexer++)
                    {
                        AcquisitionServerError error = _errorList[indexer];
                        if (error.Name == name)
                        {
                            return (error);
                        }
                    }

                    // An exception anywhere in this walk makes the method return null instead of
                    // throwing.
                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerError ret = _subStateList[indexer].GetErrorByName(name);
                        if ((ret != null) && (ret.Name == name))
                        {
                            return ret;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void RemoveErrorByName(string name)
        {
            // At most one error is removed at this level: the first with the name, after which the
            // method returns without visiting the sub-states. Only when nothing here matches is
            // each child asked to remove the name from its own tree. Exceptions are swallowed.
            if (_errorList == null)
            {
                return;
            }
            try
            {
                lock (_thisLock)
                {           
                    for (int indexer = 0; indexer < _errorList.Count; indexer++)
                    {
                        if (_errorList[indexer].Name == name)
                        {
                            RemoveError(indexer);
                            return;
                        }
                    }

                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerStatus subState = _subStateList[indexer];
                        if (subState != null)
                        {
                            subState.RemoveErrorByName(name);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool HasError()
        {
            // Returns true when this node is failed, holds any error, or has a descendant for
            // which the same holds, stopping at the first hit. An exception yields false.
            try
            {
                lock (_thisLock)
                {
                    if (State == State.failure)
                    {
                        return true;
                    }

                    if (_errorList.Count != 0)
                    {
                        return true;
                    }

                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        if (_subStateList[indexer].HasError())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public List<AcquisitionServerInfo> GetInfoList()
        {
            // The result is a new list of newly constructed infos, independent of the stored list.
            lock (_thisLock)
            {
                return _infoList.ConvertAll(x => new AcquisitionServerInfo(x));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="infoList"></param>
        public void SetInfoList(List<AcquisitionServerInfo> infoList)
        {
            if (infoList == null)
            {
                throw new ArgumentNullException("infoList", "SetInfoList");
            }
            // As in SetErrorList, the list object itself is stored, but State is not changed by
            // infos.
            _infoList = infoList;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="info"></param>
        public void AddInfo(AcquisitionServerInfo info)
        {
            // Uses the same replace-then-append step as AddError, except that adding an info
            // leaves State untouched.
            RemoveInfoByName(info.Name);
            lock(_thisLock)
            {
                _infoList.Add(new AcquisitionServerInfo(info));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetInfoIndexByName(string name)
        {
            // Like GetErrorIndexByName, this returns the index of the last match, or -1.
            if ((_infoList == null) || (_infoList.Count == 0))
            {
                return -1;
            }

            int ret = -1;
            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _infoList.Count; indexer++)
                    {
                        if (_infoList[indexer].Name == name)
                        {
                            ret = indexer;
                        }
                    }
                }
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AcquisitionServerInfo GetInfoByName(string name)
        {
            // Searches own infos first, then each child's tree in order. It returns the stored
            // instance, or null on no match or an exception.
            if (_infoList == null)
            {
                return null;
            }

            try
            {
                lock (_thisLock)
                {
                    for (int indexer = 0; indexer < _infoList.Count; indexer++)
                    {
                        AcquisitionServerInfo info = _infoList[indexer];
                        if (info.Name == name)
                        {
                            return (info);
                        }
                    }

                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerInfo ret = _subStateList[indexer].GetInfoByName(name);
                        if ((ret != null) && (ret.Name == name))
                        {
                            return ret;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void RemoveInfoByName(string name)
        {
            // Follows the same rule as RemoveErrorByName: the first match at this level is removed
            // and the walk stops; otherwise every child searches its own tree.
            if (_infoList == null)
            {
                return;
            }
            try
            {
                lock (_thisLock)
                {   
                    for (int indexer = 0; indexer < _infoList.Count; indexer++)
                    {
                        if (_infoList[indexer].Name == name)
                        {
                            RemoveInfo(indexer);
                            return;
                        }
                    }
                    
                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        AcquisitionServerStatus subState = _subStateList[indexer];
                        if (subState != null )
                        {
                            subState.RemoveInfoByName(name);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool HasInfo()
        {
            try
            {
                lock(_thisLock)
                {
                    // GetInfoList takes this node's lock again, which re-enters without blocking.
                    // The method is true at the first node in the subtree that has any info, and
                    // false if none does or on an exception.
                    if (GetInfoList().Count != 0)
                    {
                        return true;
                    }

                    for (int indexer = 0; indexer < _subStateList.Count; indexer++)
                    {
                        if (_subStateList[indexer].HasInfo())
                        {
                            return true;
                        }
                    }
                }                
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            try
            {
                // Progress is rounded with Convert.ToInt32, which rounds halves to even, so 42.5
                // prints as 42 and 43.5 as 44. The lists are printed under the lock using each
                // entry's own ToString, so sub-states print their full subtree and no separator is
                // added between entries.
                string ret = string.Format("Name:     {0}\r\nState:    {1}\r\nProgress: {2}\r\nMessage:  {3}\r\nDetails:  {4}\r\nError:\r\n",
                    Name, State, Convert.ToInt32(Progress), Message, Details);

                lock (_thisLock)
                {
                    AppendErrorInfoStatusNoLocking(ref ret,
                        _errorList.AsReadOnly(), _infoList.AsReadOnly(), _subStateList.AsReadOnly());
                }

                return ret;
            }
            catch (Exception ex)
            {
                // Any exception, including an OverflowException from a NaN or out-of-range
                // Progress, is turned into an error text instead of being thrown.
                return string.Format("Error in ToString: \"{0}\"", ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string GetMainStateString()
        {
            // Uses the same header as ToString but builds it outside the try, so an
            // OverflowException from Convert.ToInt32 on a NaN or out-of-range Progress reaches the
            // caller. Only this node's errors and infos follow; sub-states are not printed.
            string ret = string.Format("Name:     {0}\r\nState:    {1}\r\nProgress: {2}\r\nMessage:  {3}\r\nDetails:  {4}\r\nError:\r\n",
                Name, State, Convert.ToInt32(Progress), Message, Details);

            try
            {
                lock (_thisLock)
                {
                    AppendErrorInfoNoLocking(ref ret, _errorList.AsReadOnly(), _infoList.AsReadOnly());
                }
            }
            catch (Exception ex)
            {
                ret = string.Format("Error in GetMainStateString: \"{0}\"", ex);
            }

            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRet"></param>
        /// <param name="firstList"></param>
        /// <param name="infoList"></param>
        private static void AppendErrorInfoNoLocking(ref string strRet, IEnumerable<Object> firstList, IEnumerable<AcquisitionServerInfo> infoList)
        {
            // Takes no lock itself; callers hold _thisLock while the read-only wrappers are
            // enumerated. String.Concat uses each entry's ToString and treats null entries as
            // empty. The first parameter is IEnumerable<Object> so covariance lets the error
            // collection pass in.
            strRet += String.Concat(firstList);
            strRet += "Info:\r\n\r\n";
            strRet += String.Concat(infoList);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRet"></param>
        /// <param name="firstList"></param>
        /// <param name="infoList"></param>
        /// <param name="subStateList"></param>
        private static void AppendErrorInfoStatusNoLocking(ref string strRet, IEnumerable<Object> firstList, IEnumerable<AcquisitionServerInfo> infoList, IEnumerable<AcquisitionServerStatus> subStateList)
        {
            // The sub-state section comes after errors and infos, and each child's ToString takes
            // that child's own lock.
            AppendErrorInfoNoLocking(ref strRet, firstList, infoList);
            strRet += "SubState:\r\n\r\n";
            strRet += String.Concat(subStateList);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetProgress()
        {
            try
            {
                // Works on a deep copy of the children taken under the lock, so the averaging runs
                // without holding it. With no children, the node's own rounded Progress is
                // returned; with children, the node's own Progress is ignored.
                ReadOnlyCollection<AcquisitionServerStatus> ret = GetSubStateList().AsReadOnly();
                if (ret == null)
                {
                    return Convert.ToInt32(Progress);
                }
                if (ret.Count == 0)
                {
                    return Convert.ToInt32(Progress);
                }

                //Calculate average
                Double ProgressAvg = Convert.ToDouble(0);
                // Counts the children whose Progress is negative; they are left out of both the
                // sum and the divisor.
                int iNumValidProgressValues = 0;
                foreach(AcquisitionServerStatus s in ret)
                {
                    //"Negative" values must not be be included in average calculation
                    if(s.Progress < Convert.ToDouble(0))
                        ++iNumValidProgressValues;
                    else
                        ProgressAvg += s.Progress;
                }

                //If all property values have a "negative progress", "negative" value
                //will be returned
                if(ret.Count == iNumValidProgressValues)
                    return -1;

                // Averages only the direct children with non-negative Progress, without looking
                // deeper. For example, 40, 70 and -1 give (40 + 70) / 2 = 55, and if every child
                // is negative, -1 is returned just above.
                ProgressAvg = ProgressAvg / (ret.Count - iNumValidProgressValues);
                return Convert.ToInt32(ProgressAvg);

            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetCompleteProgress()
        {
            try
            {
                // A leaf returns its own rounded Progress. An inner node ignores its own Progress
                // and averages its children's results, so the whole subtree contributes.
                ReadOnlyCollection<AcquisitionServerStatus> ret = GetSubStateList().AsReadOnly();
                if (ret == null)
                {
                    return Convert.ToInt32(Progress);
                }
                if (ret.Count == 0)
                {
                    return Convert.ToInt32(Progress);
                }

                Double ProgressAvg = Convert.ToDouble(0);
                foreach (AcquisitionServerStatus s in ret)
                {
                    // Each child contributes an already rounded int, and negative values are
                    // included here, unlike in GetProgress.
                    ProgressAvg += s.GetCompleteProgress();
                }

               
                // Each child weighs the same whatever the size of its subtree. For example, a leaf
                // at 100 and a child whose two leaves are 0 and 50 (giving 25) average to 62.5,
                // which Convert.ToInt32 rounds to the even 62.
                ProgressAvg = ProgressAvg/ret.Count;
                return Convert.ToInt32(ProgressAvg);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private List<AcquisitionServerStatus> GetSubStateList()
        {
            // Each child is copied with the copy constructor, which copies its own children in
            // turn, so the whole subtree is duplicated while this node's lock is held.
            lock (_thisLock)
            {
                return _subStateList.ConvertAll(x => new AcquisitionServerStatus(x));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        private void RemoveError(int index)
        {
            // Removes by index and is called by the by-name methods while they already hold the
            // lock. A null or empty list does nothing, and an out-of-range index throws inside the
            // try and is swallowed.
            if ((_errorList == null) || (_errorList.Count == 0))
            {
                return;
            }
            try
            {
                lock (_thisLock)
                {
                    _errorList.RemoveAt(index);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        private void RemoveInfo(int index)
        {
            // Uses the same index-based removal pattern for infos.
            if ((_infoList == null) || (_infoList.Count == 0))
            {
                return;
            }
            try
            {
                lock (_thisLock)
                {
                    _infoList.RemoveAt(index);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        private void RemoveSubState(int index)
        {
            // Uses the same index-based removal pattern for sub-states.
            if ((_subStateList == null) || (_subStateList.Count == 0))
            {
                return;
            }
            try
            {
                lock (_thisLock)
                {
                    _subStateList.RemoveAt(index);
                }
            }
            catch
            {
            }
        }

        #region Public static data

        /// <summary>
        /// The value -1.0 is negative, so a child whose Progress is set to it is skipped by
        /// GetProgress's average but still counted by GetCompleteProgress.
        /// </summary>
        public static double IGNORE_PROGRESS_VALUE = -1.0;

        #endregion
    }
}
