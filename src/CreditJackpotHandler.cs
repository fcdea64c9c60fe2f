/*
 * Counts progress for one credit jackpot task from event-system triggers, and keeps draw records
 * with daily limits. RegisterHandler binds a CreditJackpotHandler to a task record and subscribes
 * it to OnCreditTaskTrigger. Each matching trigger then adds to that record, but ad-show triggers
 * are ignored while the 300-step cooldown started by DORunTime runs. CreditDrawData keeps per-item
 * draw records in a list plus an id index built on demand, and every change marks the data dirty
 * through the inherited DataDirtyHandler.
 */
using Proyecto26;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class CreditJackpotHandler 
    {
        /// <summary>
        /// Seconds left in the cooldown as shown by GetRemainTimeStr; only the DORunTime timer
        /// callback changes it.
        /// </summary>
        int m_RemainSeconds = 1;
        /// <summary>
        /// Id of the running cooldown timer, or -1 before the first DORunTime call.
        /// </summary>
        int m_CooldownTimerId = -1;

        protected CreditJPTaskData m_Recorder;
        public bool m_CanContinue;
        
        protected virtual void RegisterEvent()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
        }

        protected virtual void UnRegisterEvent()
        {
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
        }

        protected virtual void LoadCurrentNum()
        {
        }

        /// <summary>
        /// Ignores triggers with no arguments; m_Recorder is read here, so RegisterHandler must
        /// have run before any trigger arrives.
        /// </summary>
        protected virtual void OnEventTrigger(int key,params object [] args)
        {
            if (args == null || args.Length == 0)
            {
                return;
            }

            // First arg string(CreditTaskType)
            if(args[0].ToString() == m_Recorder.GetTaskType().ToString())
            {
                // Second arg int (AddCount)
                int _addCount = 1;
                if(args.Length > 1)
                {
                    // int.Parse throws on a non-numeric second argument; for example, args
                    // ("CheckActAdShow", "3") add 3, while a lone type argument adds 1.
                    _addCount = int.Parse(args[1].ToString());
                }

                // Ad-show progress counts only while m_CanContinue is true, which is outside the
                // cooldown started by DORunTime.
                if(m_Recorder.GetTaskType() == CreditTaskType.CheckActAdShow)
                {
                    if (m_CanContinue)
                    {
                        (m_Recorder as CreditJPADTaskData).AddCurrent(_addCount);
                    }

                }
                else
                {
                    m_Recorder.AddCurrent(_addCount);
                }

            }
        }

        /// <summary>
        /// Stores the record before subscribing, so a trigger can never reach OnEventTrigger
        /// without one; progress is allowed from the start.
        /// </summary>
        public void RegisterHandler(CreditJPTaskData taskData)
        {
            m_Recorder = taskData;
            if(m_Recorder.GetTaskType() == CreditTaskType.CheckActAdShow)
            {
                m_CanContinue = true;
            }
            else
            {
                m_CanContinue = true;
            }
            
            RegisterEvent();
        }

        public void DORunTime()
        {
            m_CanContinue = false;
            // Cancel any running timer so only one countdown writes m_RemainSeconds.
            if (m_CooldownTimerId >= 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_CooldownTimerId);
            }
            m_CooldownTimerId = TMonoSingleton<Timer>.S.Post2Scale((v) =>
            {
                // m_RemainSeconds is the remaining time; for example, v=45 gives 255. When v reaches 300
                // it resets to 1 and counting resumes.
                m_RemainSeconds = 300 - v;
                if(300 <= v)
                {
                    m_RemainSeconds = 1;
                    m_CanContinue = true;
                }
            }, 1, 300);
        }

        /// <summary>
        /// Formats minutes and seconds without zero padding: 255 gives "4:15" and 65 gives "1:5".
        /// </summary>
        public string GetRemainTimeStr()
        {
            return (m_RemainSeconds / 60) + ":" + m_RemainSeconds % 60;
        }

        /// <summary>
        /// Removes the subscription made by RegisterHandler; after this, triggers no longer change
        /// the record.
        /// </summary>
        public void UnRegisterHandler()
        {
            UnRegisterEvent();
        }
    
    }

    public class CreditDrawData : DataDirtyHandler
    {
        public List<CreditDrawItemRecorder> lstItemRecords = new List<CreditDrawItemRecorder>();

        Dictionary<int, CreditDrawItemRecorder> m_DictItemRecords;

        public int dailyCount = 10;
        public int dailyBreakCount = 10;

        /// <summary>
        /// Builds the id index on first call, creating the list if it is null, and attaches each
        /// record to the inherited m_Recorder so its own changes mark the data dirty.
        /// Dictionary.Add throws if two records in the list share an id.
        /// </summary>
        public Dictionary<int,CreditDrawItemRecorder> GetDrawItemRecords()
        {
            if(m_DictItemRecords == null)
            {
                m_DictItemRecords = new Dictionary<int, CreditDrawItemRecorder>();
                if(lstItemRecords == null)
                {
                    lstItemRecords = new List<CreditDrawItemRecorder>();
                }
                lstItemRecords.ForEach(p => 
                {
                    p.SetDirtyRecorder(m_Recorder);
                    m_DictItemRecords.Add(p.id, p);
                });
            }
            return m_DictItemRecords;
        }

        public void ResetDaily()
        {
            // Both collections are cleared so they stay in step. The call builds the dictionary,
            // and the list if loading left it null, before either is cleared.
            GetDrawItemRecords().Clear();
            lstItemRecords.Clear();
            dailyCount = TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT");
            dailyBreakCount = TDCreditConstTable.GetKeyInt("DAILY_BREAK_DRAW_LIMIT");
            SetDataDirty();
        }

        /// <summary>
        /// GetDrawItemRecords runs first so m_DictItemRecords is built before it is used directly.
        /// A new id gets a record with count 1 in both collections; a known id has its count raised
        /// by one.
        /// </summary>
        public void AddDrawRecord(int id)
        {
            if (!GetDrawItemRecords().ContainsKey(id))
            {
                CreditDrawItemRecorder r = new CreditDrawItemRecorder
                {
                    id = id
                };
                r.AddCount();

                r.SetDirtyRecorder(m_Recorder);
                m_DictItemRecords.Add(id, r);
                lstItemRecords.Add(r);
            }
            else
            {
                m_DictItemRecords[id].AddCount();
            }
            SetDataDirty();
        }

        /// <summary>
        /// Lowers the remaining daily draws by one, for example from 10 to 9; nothing here stops
        /// the value going below zero.
        /// </summary>
        public void AddDailyCount()
        {
            dailyCount--;
            SetDataDirty();
        }

        public void AddDailyBreakCount()
        {
            dailyBreakCount--;
            SetDataDirty();
        }

        /// <summary>
        /// Returns null for an id with no record.
        /// </summary>
        public CreditDrawItemRecorder GetRecord(int id)
        {
            if (GetDrawItemRecords().ContainsKey(id))
            {
               return m_DictItemRecords[id];
            }
            return null;
        }
    }

    public class CreditDrawItemRecorder : DataDirtyHandler
    {
        public int id;
        public int count ;

        // One item may have limited count ,as false or true
        public bool limited ;

        /// <summary>
        /// Raises count, and sets limited only when a draw rule with a positive limitCount exists:
        /// with limitCount 3, counts 1 and 2 give false and 3 gives true. With no rule, or a
        /// limitCount of zero or less, limited keeps its previous value.
        /// </summary>
        public void AddCount()
        {
            count += 1;
            TDCreditDrawRule td = TDCreditDrawRuleTable.GetData(id);
            if (td != null)
            {
                if(td.limitCount > 0)
                {
                    limited = count >= td.limitCount;
                }
            }
            SetDataDirty();
        }
    }
}
