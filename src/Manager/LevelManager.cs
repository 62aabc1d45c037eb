/*
 * Generates a fixed list of levels up front and runs them one at a time across the delivery
 * places. Each level pairs every delivery place, by list index, with a RepairStage. A place first
 * works through its repair requests in order, then its fuel request. Completion callbacks from the
 * places flow into RequestFinished, which hands out the next request, pauses every place for
 * cleaning on failure, or launches the rocket and advances once every stage is done. Each level
 * only starts when TargetController.Reset invokes its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Types;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Manager
{
    /// <summary>
    /// Hold a list of the all levels. Manage in that order the next request for each deliveryplace and win condition.
    /// </summary>
    public class LevelManager
    {
        private List<Level> levels;

        private List<DeliveryPlaceBehaviour> deliveryPlaces;

        /// <summary>
        /// Starts at -1 so that the first StartNextLevel call moves to index 0.
        /// </summary>
        private int currentLevel = -1;

        /// <summary>
        /// Holds the current level's stage for each delivery place; it is rebuilt at each level
        /// start.
        /// </summary>
        private Dictionary<DeliveryPlaceBehaviour, RepairStage> levelTasks;

        private GameManager _manager;

        public LevelManager(int numberOfLevels, int numberOfPlayers, List<DeliveryPlaceBehaviour> deliveryPlaces, GameManager manager)
        {
            levelTasks = new Dictionary<DeliveryPlaceBehaviour, RepairStage>();
            this.deliveryPlaces = deliveryPlaces;
            _manager = manager;
            
            levels = new List<Level>();

            for (int i = 0; i < numberOfLevels; i++)
            {
                // Every level gets 180 seconds, and the level index is passed on to
                // RequestFactory.
                levels.Add(CreateLevel(numberOfPlayers, 180f, i, this.deliveryPlaces.Count));
            }
        }

        /// <summary>
        /// Creates one RepairStage per delivery place, so that stages line up with the
        /// deliveryPlaces list by index.
        /// </summary>
        private Level CreateLevel(int numberOfPlayers, float levelTime, int levelNumber, int numberOfDeliveryPlaces)
        {
            var stages = new List<RepairStage>();

            for (int i = 0; i < numberOfDeliveryPlaces; i++)
            {
                stages.Add(RequestFactory.CreateRepairStage(levelNumber, numberOfPlayers));
            }

            return new Level()
            {
                levelTime = levelTime,
                repairStages = stages
            };
        }

        private void CleaningFinished()
        {
            foreach (var deliveryPlaceBehaviour in deliveryPlaces)
            {
                deliveryPlaceBehaviour.Resume();
            }
        }

        private void RequestFinished(Request request, DeliveryPlaceBehaviour deliveryPlace, bool isFailed)
        {
            Debug.Log("request finished");
            
            // The indexer throws KeyNotFoundException if the place has no stage in the current
            // level.
            var currentStage = levelTasks[deliveryPlace];

            request.IsCompleted = !isFailed;

            // A failed request pauses every delivery place and starts a cleaning process with the
            // argument 20. CleaningFinished resumes the places afterwards. The failed request is
            // not handed out again here.
            if (isFailed)
            {
                GameObject.FindObjectOfType<TargetController>().StartCleaningProcess(CleaningFinished, 20);
                foreach (var dp in deliveryPlaces)
                {
                    dp.Pause();
                }
            }
            else if (currentStage.RepairRequests.All(r => r.IsCompleted))
            {
                deliveryPlace.SetBoosterActive(true);
                
                if (currentStage.FuelRequest.IsCompleted)
                {
                    deliveryPlace.gameObject.SetActive(false);

                    // The timer stops and the rocket launches only when every place's stage,
                    // repair and fuel, is done. The launch callback moves to the next level and
                    // logs when none remain.
                    if (levelTasks.All(t => t.Value.IsCompleted))
                    {
                        _manager.StopTimer();
                        GameObject.FindObjectOfType<TargetController>().Launch(() =>
                        {
                            if (!StartNextLevel())
                            {
                                Debug.Log("Game finished");
                            }
                        });
                    }
                }
                else
                {
                    // All repair work is done but fuel is outstanding, so the fuel request comes
                    // next.
                    SetRequestToDeliveryPlace(deliveryPlace, currentStage.FuelRequest);
                }
            }
            else
            {
                // Otherwise hands out the first repair request not yet completed, keeping list
                // order.
                SetRequestToDeliveryPlace(deliveryPlace, currentStage.RepairRequests.First(t => !t.IsCompleted));
            }
        }

        public void SetRequestToDeliveryPlace(DeliveryPlaceBehaviour deliveryPlace, Request request)
        {
            // The callback captures the request and the place, so RequestFinished knows which
            // stage entry to update.
            deliveryPlace.SetRequest(request, isFailed => RequestFinished(request, deliveryPlace, isFailed));
        }

        public bool StartNextLevel()
        {
            currentLevel++;
            
            // Returns false after the last level; currentLevel stays past the end.
            if (currentLevel >= levels.Count)
                return false;

            GameObject.FindObjectOfType<TargetController>().Reset(() =>
            {
                    _manager.StartTimer(levels[currentLevel].levelTime);
                    levelTasks.Clear();

                    for (int i = 0; i < deliveryPlaces.Count; i++)
                    {
                        // Relies on repairStages having one entry per delivery place, which
                        // CreateLevel builds from the same list count.
                        levelTasks.Add(deliveryPlaces[i], levels[currentLevel].repairStages[i]);
                    }

                    foreach (var task in levelTasks)
                    {
                        task.Key.gameObject.SetActive(true);
                        // The booster starts on only for a stage whose repair requests are already
                        // all completed. Each place then starts with its first repair request.
                        task.Key.SetBoosterActive(task.Value.RepairRequests.All(r => r.IsCompleted));
                        SetRequestToDeliveryPlace(task.Key, task.Value.RepairRequests.First());
                    }
            });
            
            return true;
        }
    }
}
