/*
 * Flowgraph node that loads the cutscene scene with a payload naming the cutscene to play and the
 * scene to load after it, along with that scene's data. nextSceneId is resolved through the
 * matching public static SceneIDs field, and when none exists OnSceneNotFound fires and no scene
 * changes.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace flowgraph.nodes.saga.scene
{
    [FlowgraphInput("Sync")]
	[FlowgraphInput("data")]
    [FlowgraphOutput("OnSceneNotFound")]
    [Serializable]
    public class Cutscene : Node
    {
        public string cutsceneName;
        public ESceneIDs nextSceneId;

        public Cutscene() { }

        public void Sync()
        {
            FieldInfo info = typeof(SceneIDs).GetField(nextSceneId.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (info != null)
            {
                string nextSceneName = (string)info.GetValue(null);

                // additional scene data
                SceneCutscene.SceneCutsceneData data = new SceneCutscene.SceneCutsceneData();
                data.nextSceneName = nextSceneName;
				data.nextSceneData = getInputValue("data", null);
                data.cutsceneName = cutsceneName;

                SceneManager.sharedManager.changeSceneAsync(SceneIDs.Cutscene, data);
            }
            else
                SyncVia("OnSceneNotFound");
        }
    }
}
