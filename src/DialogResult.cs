// How a dialog was answered (OK, Ok and Okay are one answer).
public enum DialogResult
{
	OK,
	Ok = OK,
	Okay = OK,
	Cancel
}
