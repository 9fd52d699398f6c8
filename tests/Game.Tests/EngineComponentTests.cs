using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineComponentTests
{
	public EngineComponentTests ()
	{
		StandIn.Reset ();
	}

	/// <summary>
	/// Makes an active label holding the given text.
	/// </summary>
	static Text Label (string text)
	{
		GameObject go = Scene.Object ("label");
		Text label = Scene.Add<Text> (go, t => t.text = text);
		go.SetActive (true);
		return label;
	}

	[Fact]
	public void TextSequenceRevealsWordsOrLettersOverFramesAndStops ()
	{
		Text label = Label ("Hi you, go");
		GameObject go = Scene.Object ("seq");
		Scene.Add<TextSequence> (go, s => { s.textLabel = label; s.timeForLetter = 0.1f; });
		go.SetActive (true);
		// Activation empties the label before any frame passes.
		Assert.Equal ("", label.text);
		StandIn.Frame (0.1f);
		// In word mode, the first 0.1 s frame shows the whole first word with its trailing space.
		Assert.Equal ("Hi ", label.text);
		StandIn.Frames (2, 0.1f);
		Assert.Equal ("Hi you, ", label.text);
		// Frames past the end leave the full text; the sequence stops there.
		StandIn.Frames (5, 0.1f);
		Assert.Equal ("Hi you, go", label.text);

		Text letters = Label ("abc");
		GameObject go2 = Scene.Object ("seq2");
		// With showWords off, one letter appears per 0.1 s frame.
		Scene.Add<TextSequence> (go2, s => { s.textLabel = letters; s.timeForLetter = 0.1f; s.showWords = false; });
		go2.SetActive (true);
		StandIn.Frame (0.1f);
		Assert.Equal ("a", letters.text);
		StandIn.Frames (5, 0.1f);
		Assert.Equal ("abc", letters.text);
	}

	[Fact]
	public void SliderWithMaskSizesItsMaskOnTheNextFixedUpdate ()
	{
		GameObject maskObject = Scene.Object ("mask");
		RectTransform rect = Scene.Add<RectTransform> (maskObject, r => r.sizeDelta = new Vector2 (200, 20));
		Image mask = Scene.Add<Image> (maskObject);
		maskObject.SetActive (true);
		GameObject go = Scene.Object ("slider");
		SliderWithMask slider = Scene.Add<SliderWithMask> (go, s => { s.mask = mask; s.maxValue = 10; s.actualValue = 5; });
		go.SetActive (true);
		// The mask's width at activation, 200, is its full width.
		Assert.Equal (200, rect.sizeDelta.x);
		StandIn.Frame ();
		// After a frame, 5 of 10 halves it to 100.
		Assert.Equal (100, rect.sizeDelta.x);
		slider.setValue (30);
		StandIn.Frame ();
		// A value of 30, above the maximum of 10, gives the full 200, not 600.
		Assert.Equal (200, rect.sizeDelta.x);
	}

	[Fact]
	public void SpawnPoolSpawnsReusesAndDestroys ()
	{
		GameObject prefab = StandIn.AsPrefab (Scene.Object ("orc"));
		GameObject managerObject = Scene.Object ("prefabs");
		PrefabManager manager = Scene.Add<PrefabManager> (managerObject, m => m.prefabs = new[] { prefab });
		GameObject parent = new GameObject ("parent");
		GameObject go = Scene.Object ("pool");
		SpawnPool pool = Scene.Add<SpawnPool> (go, p => { p.prefabManager = manager; p.parentTransform = parent.transform; });
		managerObject.SetActive (true);
		go.SetActive (true);

		GameObject orc = pool.spawn ("orc");
		// The spawned copy keeps the prefab's name with no suffix.
		Assert.Equal ("orc", orc.name);
		Assert.Same (parent.transform, orc.transform.parent);
		// A name with no matching prefab gives null.
		Assert.Null (pool.spawn ("troll"));

		pool.destroy (orc);
		Assert.False (orc.activeSelf);
		// A deactivated object is handed out again instead of a new copy.
		Assert.Same (orc, pool.spawn ("orc"));
		pool.parentTransform = null;
		// orc is active again, so this spawn makes a second copy, which destroy and spawn then
		// reuse.
		GameObject other = pool.spawn ("orc");
		pool.destroy (other);
		Assert.Same (other, pool.spawn ("orc"));

		// With deactivation off, destroy really destroys: after a frame the object compares false,
		// as destroyed Unity objects do, and the pool holds nothing.
		pool.deactivateOnDestroy = false;
		pool.destroy (orc);
		pool.destroy (other);
		StandIn.Frame ();
		Assert.False (orc);
		Assert.Empty (pool.pool);
	}

	[Fact]
	public void UIMultipleSpawnerSpawnsByNameAndClearsOnlyDeactivatingItsPrefabs ()
	{
		GameObject go = Scene.Object ("spawner");
		GameObject item = Scene.Object ("item", go.transform);
		item.transform.localScale = new Vector3 (3, 3, 3);
		go.transform.position = new Vector3 (-10, 0, 0);
		item.transform.localPosition = new Vector3 (5, 6, 0);
		UIMultipleSpawner spawner = Scene.Add<UIMultipleSpawner> (go, s => s.prefabs = new[] { item });
		go.SetActive (true);

		GameObject spawned = spawner.spawn ("item", true);
		Assert.Same (go.transform, spawned.transform.parent);
		// The copy's scale is reset to 1, though the prefab's is 3, while its local position
		// matches the prefab's 5, 6 under the parent at x -10.
		Assert.Equal (1, spawned.transform.localScale.x);
		Assert.Equal (5, spawned.transform.localPosition.x);
		Assert.Equal (6, spawned.transform.localPosition.y);
		Assert.True (spawned.activeSelf);
		Assert.Null (spawner.spawn ("other", true));

		// The prefab is switched on, so clear can be seen deactivating it rather than destroying
		// it.
		item.SetActive (true);
		spawner.clear ();
		StandIn.Frame ();
		Assert.False (spawned);
		Assert.True (item);
		Assert.False (item.activeSelf);
		// Only the prefab remains a child of the spawner.
		Assert.Equal (1, go.transform.childCount);
	}

	[Fact]
	public void ParticleSystemColorAnimLerpsACopiedMaterialAndDisablesItself ()
	{
		Material shared = new Material ();
		GameObject go = Scene.Object ("fx");
		Scene.Add<ParticleSystemRenderer> (go, r => r.material = shared);
		ParticleSystem system = Scene.Add<ParticleSystem> (go);
		ParticleSystemColorAnim anim = Scene.Add<ParticleSystemColorAnim> (go, a => {
			a.startColor = new Color (0, 0, 0, 1);
			a.endColor = new Color (1, 1, 1, 1);
			a.totalTime = 1;
			a.playPSOnEnable = true;
		});
		go.SetActive (true);
		// On enable the renderer gets its own material, so the shared one stays untouched, and the
		// particle system starts playing.
		Assert.NotSame (shared, anim.pr.material);
		Assert.True (system.isPlaying);
		StandIn.Frame (0.5f);
		// Half of the total time of 1 gives a colour halfway from black to white: r is 0.5.
		Assert.Equal (0.5f, anim.pr.material.GetColor ("_TintColor").r, 3);
		Assert.True (anim.enabled);
		StandIn.Frame (0.5f);
		Assert.Equal (1, anim.pr.material.GetColor ("_TintColor").r);
		// Reaching the end colour disables the component.
		Assert.False (anim.enabled);
		Assert.Equal (default(Color), shared.GetColor ("_TintColor"));
	}

	static AudioSource Audio (GameObject go)
	{
		// Every source gets a clip named "clip".
		return Scene.Add<AudioSource> (go, a => a.clip = new AudioClip { name = "clip" });
	}

	[Fact]
	public void SkeletonEventsPlayAudioAndSendMessagesOnlyWhenIntAndFloatMatch ()
	{
		GameObject go = Scene.Object ("skeleton");
		SkeletonAnimation skeleton = Scene.Add<SkeletonAnimation> (go, s => s.state = new Spine.AnimationState ());
		AudioSource audio = Audio (go);
		Scene.Add<SkeletonEventToAudio> (go, s => { s.audioSource = audio; s.eventInt = 2; s.eventFloat = 0.5f; });
		GameObject receiver = Scene.Object ("receiver");
		Text label = Label ("x");
		// TextSequence empties its label on OnEnable, so a cleared label shows that the message
		// arrived.
		Scene.Add<TextSequence> (receiver, t => t.textLabel = label);
		Scene.Add<SkeletonEventToMessage> (go, s => { s.receiver = receiver; s.message = "OnEnable"; s.eventInt = 2; s.eventFloat = -1; });
		go.SetActive (true);
		label.text = "sent";

		// Int 1 matches neither listener's eventInt, so the label and the audio stay unchanged.
		skeleton.state.OnEvent (0, new Spine.Event { Int = 1, Float = 0.5f });
		Assert.Equal ("sent", label.text);
		Assert.False (audio.isPlaying);
		receiver.SetActive (true);
		label.text = "sent";
		// The message listener, with eventFloat -1, fires on float 0.7, while the audio listener
		// needs exactly 0.5.
		skeleton.state.OnEvent (0, new Spine.Event { Int = 2, Float = 0.7f });
		Assert.Equal ("", label.text);
		Assert.False (audio.isPlaying);
		skeleton.state.OnEvent (0, new Spine.Event { Int = 2, Float = 0.5f });
		Assert.True (audio.isPlaying);

		audio.Stop ();
		// While the skeleton object is inactive the audio listener plays nothing; after
		// reactivation it plays again.
		go.SetActive (false);
		skeleton.state.OnEvent (0, new Spine.Event { Int = 2, Float = 0.5f });
		Assert.False (audio.isPlaying);
		go.SetActive (true);
		skeleton.state.OnEvent (0, new Spine.Event { Int = 2, Float = 0.5f });
		Assert.True (audio.isPlaying);
	}

	[Fact]
	public void SkeletonAudioLoopStopsOnStartPlaysOnEndEvenWhenTheStateComesLate ()
	{
		GameObject go = Scene.Object ("skeleton");
		AudioSource audio = Audio (go);
		SkeletonAudioLoop loop = Scene.Add<SkeletonAudioLoop> (go, l => l.audioSource = audio);
		// The SkeletonAnimation is read from the object after the loop is added; the test never
		// adds it itself.
		SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation> ();
		go.SetActive (true);
		StandIn.Frames (3);
		// The animation state is assigned only after three frames, and two more frames pass before
		// events are raised.
		skeleton.state = new Spine.AnimationState ();
		StandIn.Frames (2);
		// An end event starts the audio and a start event stops it.
		skeleton.state.OnEnd (0);
		Assert.True (audio.isPlaying);
		skeleton.state.OnStart (0);
		Assert.False (audio.isPlaying);
	}

	[Fact]
	public void TestInputPrintsTheKeysPressed ()
	{
		GameObject go = Scene.Object ("input");
		Scene.Add<TestInput> (go);
		go.SetActive (true);
		StandIn.PressKey (KeyCode.V);
		StandIn.Frame ();
		StandIn.PressKey (KeyCode.LeftControl);
		StandIn.Frame ();
		// Each key press is logged on the next frame, and LeftControl is logged as "hold control".
		Assert.Equal (new[] { "Log: press V", "Log: hold control" }, StandIn.Logs.ToArray ());
	}
}
