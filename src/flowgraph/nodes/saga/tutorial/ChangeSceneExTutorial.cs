/*
 * Flowgraph node that changes scene and lets R.ExitLoginScene override where it goes. If that call
 * returns a non-empty scene name, that scene is loaded with the data it returned. Otherwise
 * sceneId is resolved through the matching SceneIDs field and loaded with the sceneData input. The
 * async flag chooses changeSceneAsync or changeScene on both paths.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace flowgraph.nodes.saga.tutorial
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("Sync")]
    [FlowgraphInput("sceneData")]
    [Serializable]
    public class ChangeSceneExTutorial : Node
    {
        public ESceneIDs sceneId;
        public bool async = true;

        public ChangeSceneExTutorial() { }

        public void Sync()
        {
            // hook the exit scene behavior for the login scene
            string exitSceneName;
            object exitSceneData;
            R.ExitLoginScene(out exitSceneName, out exitSceneData);

            if (string.IsNullOrEmpty(exitSceneName))
            {
                FieldInfo info = typeof(SceneIDs).GetField(sceneId.ToString(), BindingFlags.Public | BindingFlags.Static);
                // An unknown sceneId does nothing, since this node has no OnSceneNotFound output
                // and fires no output here.
                if (info != null)
                {
                    string sceneName = (string)info.GetValue(null);

                    // On this path the data returned by the hook is replaced by the sceneData
                    // input.
                    exitSceneData = getInputValue("sceneData");

                    if (async)
                    {
                        SceneManager.sharedManager.changeSceneAsync(sceneName, exitSceneData);
                    }
                    else
                    {
                        SceneManager.sharedManager.changeScene(sceneName, exitSceneData);
                    }
                }
            }
            else
            {
                if (async)
                {
                    SceneManager.sharedManager.changeSceneAsync(exitSceneName, exitSceneData);
                }
                else
                {
                    SceneManager.sharedManager.changeScene(exitSceneName, exitSceneData);
                }
            }
        }
    }
}
