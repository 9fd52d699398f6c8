using System.Xml;

// One step of a dialog, read from its XML element: the dialog starts it and updates it each frame until it ends.
public class IDialogAction
{
	public Dialog dialog;
	public bool finished;

	public virtual void Read (XmlElement element)
	{
	}

	public virtual void Start ()
	{
		finished = false;
	}

	public virtual void Update (float dt)
	{
	}

	public void End ()
	{
		finished = true;
	}
}
