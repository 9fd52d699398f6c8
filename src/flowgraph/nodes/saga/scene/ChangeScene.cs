/*
 * Flowgraph node that switches to the scene chosen by sceneId, asynchronously by default. The enum
 * value's name is looked up as a public static field on SceneIDs, and that field's string value is
 * the scene name.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace flowgraph.nodes.saga.scene
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("OnSceneNotFound")]
    [Serializable]
    public class ChangeScene : Node
    {
        public ESceneIDs sceneId;
        public bool async = true;

        public ChangeScene() { }

        public void Sync()
        {
            FieldInfo info = typeof(SceneIDs).GetField(sceneId.ToString(), BindingFlags.Public | BindingFlags.Static);
            // If no field matches, OnSceneNotFound fires, and a successful scene change fires no
            // output.
            if (info != null)
            {
                string sceneName = (string)info.GetValue(null);
                if (async)
                {
                    SceneManager.sharedManager.changeSceneAsync(sceneName);
                }
                else
                {
                    SceneManager.sharedManager.changeScene(sceneName);
                }
            }
            else
                SyncVia("OnSceneNotFound");
        }
    }
}
