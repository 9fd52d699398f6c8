/*
 * Flowgraph node that resolves sceneId to a scene name through the matching SceneIDs field and
 * loads that scene asynchronously, passing the data input along. It fires OnSceneNotFound when no
 * field matches.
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
    public class ChangeSceneEx : Node
    {
        public ESceneIDs sceneId;

        public ChangeSceneEx() { }

        public void Sync()
        {
            FieldInfo info = typeof(SceneIDs).GetField(sceneId.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (info != null)
            {
                string sceneName = (string)info.GetValue(null);
                
				// SceneBattle.ExitMode.Normal is the fallback value given to getInputValue for the
				// data input.
				SceneManager.sharedManager.changeSceneAsync(sceneName, getInputValue("data", SceneBattle.ExitMode.Normal));
            }
            else
                SyncVia("OnSceneNotFound");
        }
    }
}
