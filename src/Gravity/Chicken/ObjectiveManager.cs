/*
 * Holds the active objectives and feeds each KPI event to all of them. PostEvent collects missions
 * whose stage target or full target is met and fires the stage completions first. It then removes
 * fully completed missions from the list, calls their OnComplete and raises ObjectiveStateChanged
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Gravity.Chicken {
    public class ObjectiveManager {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public event System.Action ObjectiveStateChanged;
        private List<IObjective> objectiveList = new List<IObjective>();

        public ObjectiveManager() {
        }

        public void Reset() {
            objectiveList.Clear();
        }

        public void AddObjective(IObjective mission) {
            objectiveList.Add(mission);
        }

        public void RemoveObjective(IObjective mission) {
            objectiveList.Remove(mission);
        }

        public IObjective FindWithTag(object tag) {
            // Tags are compared by reference, so the lookup needs the same message object that was
            // given to the mission; it returns null when nothing matches.
            IObjective result = objectiveList.Find(x => x.Tag == tag);
            return result;
        }

        public void PostEvent(KPIType type, int value) {
            List<IObjective> completedMissions = null;
            List<ILevelObjective> completedCurrentMissions = null;
            foreach(IObjective mission in objectiveList) {
                mission.ReceiveEvent(type, value);
                // Completed is checked for every mission on every event, not only for those whose
                // KPI type matched, so an Always mission completes on the first event of any type.
                if(mission.Completed == true) {
                    if(completedMissions == null)
                        completedMissions = new List<IObjective>();
                    completedMissions.Add(mission);
                }

                // Level objectives are also checked for stage completion, and they stay in the
                // list after a stage completes.
                if(mission is ILevelObjective) {
                    ILevelObjective currentMission = (mission as ILevelObjective);
                    if(currentMission.CurrentLevelCompleted == true) {
                        if(completedCurrentMissions == null)
                            completedCurrentMissions = new List<ILevelObjective>();
                        completedCurrentMissions.Add(currentMission);
                    }
                }
            }

            // Stage completions are handled before full completions. A mission that finishes both
            // in one event gets OnCurrentComplete and then OnComplete, which logs a warning
            // because its state is no longer Uncompleted.
            if(completedCurrentMissions != null) {
                foreach(ILevelObjective mission in completedCurrentMissions) {
                    mission.OnCurrentComplete();
                }
                completedCurrentMissions.Clear();
            }

            if(completedMissions != null) {
                foreach(IObjective mission in completedMissions) {
                    // Removal happens after the loop, because the list cannot change while it is
                    // being enumerated. It also comes before OnComplete, so completed missions are
                    // already gone when the handlers run.
                    objectiveList.Remove(mission);
                }

                foreach(IObjective mission in completedMissions) {
                    mission.OnComplete();
                }
                completedMissions.Clear();

                // Raised once per event, and only when at least one mission fully completed.
                if(ObjectiveStateChanged != null)
                    ObjectiveStateChanged();
            }
        }
    }
}
