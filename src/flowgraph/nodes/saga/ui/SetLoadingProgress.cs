/*
 * Flowgraph node that sets the current loading bar, if there is one, to newRatio, hiding or
 * showing the bar first. hide takes priority over show, and the node fires no output.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.ui
{
    [FlowgraphInput("Sync")]
    [Serializable]
    public class SetLoadingProgress : Node
    {
        public float newRatio;
		public bool hide;
		public bool show;

        public SetLoadingProgress()
        {}

        public void Sync()
        {
            UILoadingBar loadingBar = UILoadingBar.current;
            if (loadingBar)
            {
				if (hide)
				{
					loadingBar.hide();

					// The extra true argument is passed only when hiding.
					loadingBar.setValue(newRatio, true);
				}
				else if (show)
				{
					loadingBar.show();

					loadingBar.setValue(newRatio);
				}
				else
				{
					loadingBar.setValue(newRatio);
				}
            }
        }
    }
}
