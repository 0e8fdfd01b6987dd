// What the Unity scenes and prefabs held, built in code (see shared/PREFABS.md): placeholders by reflection, then the wiring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CatlikeCoding.TextBox;
using UnityEngine;

static class Build
{
	/// <summary>
	/// DeclaredOnly makes each GetFields call return only what one class declares, so Fields and
	/// Field walk BaseType themselves and so also see private fields of base classes, which a
	/// single lookup on the derived type would skip.
	/// </summary>
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Serialized fields the game fills itself at run time: no placeholder.
	static readonly HashSet<string> dynamicFields = new HashSet<string> {
		"lineSprite", "colliderRef", "cachedTransform", "doubler", "upperSideUnit", "heroBlock", "attacker", "target",
		"longestBlockList", "controller", "mainCamera", "bgList", "Library", "moverContainer" };

	// ---- reflection helper

	static IEnumerable<FieldInfo> Fields(Type t)
	{
		// The walk stops at MonoBehaviour, so the engine's own base fields are never treated as
		// game fields. A field counts when it is public or marked SerializeField, and
		// NonSerialized excludes it either way.
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(All))
				if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
	}

	/// <summary>
	/// Unlike Fields, this walks every base class and ignores serialization attributes, so Set and
	/// Get reach any instance field by name. An unknown name throws MissingFieldException instead
	/// of doing nothing.
	/// </summary>
	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType) { var f = t.GetField(name, All); if (f != null) return f; }
		throw new MissingFieldException(name);
	}

	public static void Set(object o, string field, object value) { Field(o.GetType(), field).SetValue(o, value); }
	/// <summary>
	/// The boxed value is cast, so asking for the wrong T throws InvalidCastException.
	/// </summary>
	public static T Get<T>(object o, string field) { return (T)Field(o.GetType(), field).GetValue(o); }

	/// <summary>
	/// Only arrays and List&lt;T&gt; give an element type. Every other type yields null, which Fill
	/// and Finish use to tell single fields from list fields.
	/// </summary>
	static Type Element(Type t)
	{
		if (t.IsArray) return t.GetElementType();
		return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
	}

	static bool Placeable(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

	// Gives each serialized GameObject/Component field (or list of them) that is still empty a blank placeholder child.
	public static void Fill(Component c)
	{
		// Only null or empty fields are touched. Callers therefore Set the fields they want wired
		// by hand before calling Fill, and Fill leaves those values alone.
		foreach (var f in Fields(c.GetType()))
		{
			// These are skipped so that a placeholder never stands in for a value the game assigns
			// later.
			if (dynamicFields.Contains(f.Name)) continue;
			Type t = f.FieldType, el = Element(t);
			object v = f.GetValue(c);
			// A non-empty list the caller already set is kept. The IList cast holds because
			// Element is non-null only for arrays and List<T>.
			if (el != null && Placeable(el) && (v == null || ((IList)v).Count == 0))
			{
				// Each empty list gets two placeholders named after the field plus an index; a
				// field named icons gets children icons0 and icons1.
				var items = Enumerable.Range(0, 2).Select(i => Make(el, c.gameObject, f.Name + i)).ToArray();
				f.SetValue(c, List(t, items));
			}
			else if (el == null && v == null && Placeable(t)) f.SetValue(c, Make(t, c.gameObject, f.Name));
		}
	}

	/// <summary>
	/// An array must know its length when created and is filled by index. A List&lt;T&gt; starts
	/// empty and grows with Add. An empty items array gives an empty array or list, which Finish
	/// uses for null list fields.
	/// </summary>
	static object List(Type t, object[] items)
	{
		var el = Element(t);
		IList list = t.IsArray ? Array.CreateInstance(el, items.Length) : (IList)Activator.CreateInstance(t);
		for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
		return list;
	}

	public static GameObject Child(Component parent, string name)
	{
		var go = new GameObject(name);
		// Assigning transform.parent keeps the world position, so the local position is reset
		// afterwards to put the child exactly on its parent's origin.
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// A placeholder child holding a blank component of type t (filled in turn), or a bare GameObject/Transform.
	public static object Make(Type t, GameObject parent, string name)
	{
		var go = Child(parent.transform, name);
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		// Some field types are replaced by a specific subtype before AddComponent. A field typed
		// Block, for example, receives a TutorialBlock, and a Collider field a BoxCollider.
		if (t == typeof(tk2dBaseSprite)) t = typeof(tk2dSprite);
		else if (t == typeof(Collider)) t = typeof(BoxCollider);
		else if (t == typeof(HeroBlock)) t = typeof(TutorialHeroBlock);
		else if (t == typeof(Block)) t = typeof(TutorialBlock);
		// Finish later copies each Block's BoxCollider into colliderRef, so blocks get one here.
		// It is added before the block component itself, so it already exists when that component
		// is created.
		if (typeof(Block).IsAssignableFrom(t) || t == typeof(UIShopSaleItem)) go.AddComponent<BoxCollider>();
		var c = go.AddComponent(t);
		// Animators share the single clip library, and tweeners are switched off so they stay
		// still until started. Any other MonoBehaviour is filled in turn, so a placeholder's own
		// object fields get placeholders too. Animators and tweeners are not filled.
		if (c is tk2dSpriteAnimator a) a.Library = Lib;
		else if (c is UITweener tw) tw.enabled = false;
		else if (c is MonoBehaviour) Fill(c);
		return c;
	}

	/// <summary>
	/// T must fit the component actually added after substitution; Make&lt;Block&gt; returns a
	/// TutorialBlock seen as a Block.
	/// </summary>
	public static T Make<T>(Component parent, string name) { return (T)Make(typeof(T), parent.gameObject, name); }

	/// <summary>
	/// defaultClip should name one of the clips built in Lib. Units pass null here and choose their
	/// clips at run time.
	/// </summary>
	public static tk2dSpriteAnimator Anim(GameObject go, string defaultClip)
	{
		var a = go.AddComponent<tk2dSpriteAnimator>();
		a.Library = Lib;
		a.defaultClipName = defaultClip;
		return a;
	}

	/// <summary>
	/// With play false the tweener stays disabled until the game starts it. When end is given,
	/// endMethod is added to onFinished by name through EventDelegate.
	/// </summary>
	public static T Tween<T>(GameObject go, float duration, bool play, MonoBehaviour end, string endMethod) where T : UITweener
	{
		var tw = go.AddComponent<T>();
		tw.duration = duration;
		tw.enabled = play;
		if (end != null) tw.onFinished.Add(new EventDelegate(end, endMethod));
		return tw;
	}

	/// <summary>
	/// The command loop finds these Button components and calls method on target by name.
	/// </summary>
	public static void Tap(GameObject on, MonoBehaviour target, string method)
	{
		var b = on.AddComponent<Button>();
		b.target = target;
		b.method = method;
	}

	public static void Taps(MonoBehaviour target, params string[] methods)
	{
		// Each method gets its own child named after it. Taps(gc, "OnPause") makes a child
		// "OnPause" whose Button calls OnPause on gc.
		foreach (var m in methods) Tap(Child(target, m), target, m);
	}

	// As Unity loads them: serialized lists never null, blocks know their own transform and collider, movers and marks have sizes and clips.
	static void Finish(GameObject root)
	{
		// Inactive objects are included, so disabled or pooled parts are finished too. Every null
		// list field becomes an empty one of its own type.
		foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			foreach (var f in Fields(mb.GetType()))
				if (Element(f.FieldType) != null && f.GetValue(mb) == null) f.SetValue(mb, List(f.FieldType, new object[0]));
			// "mark" is one of the clips Lib builds.
			if (mb is CurrentHeroBlockAnim mark) mark.animator.defaultClipName = "mark";
			if (mb is Block block)
			{
				// Both fields are in dynamicFields, so Fill never sets them; they are set here
				// from the block's own object.
				Set(block, "cachedTransform", block.transform);
				Set(block, "colliderRef", block.GetComponent<BoxCollider>());
			}
		}
		// The first BGMover found moves at full speed and every later one at half. With three
		// movers the multipliers are 1, 0.5 and 0.5, in GetComponentsInChildren order.
		int i = 0;
		foreach (var m in root.GetComponentsInChildren<BGMover>(true))
		{
			m.bgWidth = 720;
			m.moveMultiplier = i++ == 0 ? 1f : 0.5f;
		}
	}

	// ---- animation clips: one library for every animator

	static tk2dSpriteAnimation lib;
	static tk2dSpriteAnimation Lib
	{
		get
		{
			// The library is built once, on first use, and shared by every animator made
			// afterwards.
			if (lib != null) return lib;
			lib = Host.NewPrefab("ClipLibrary").AddComponent<tk2dSpriteAnimation>();
			var clips = new List<tk2dSpriteAnimationClip>();
			foreach (var h in GameData.Shared.GetDataArray<HeroData>())
			{
				// Each hero gives three clips named from its spriteName: X_Idle and X_Walk loop,
				// and X_Attack plays once.
				clips.Add(Clip(h.spriteName + "_Idle", false));
				clips.Add(Clip(h.spriteName + "_Walk", false));
				var attack = Clip(h.spriteName + "_Attack", true);
				// Frame 1 exists because Clip always makes four frames. The "Attack" event fires
				// on that second frame.
				attack.frames[1].triggerEvent = true;
				attack.frames[1].eventInfo = "Attack";
				clips.Add(attack);
			}
			foreach (var n in new[] { "Mon_Little_Ogre_Move", "Mon_Little_Ogre_Move_Fast", "gem", "small_gem", "block3", "doubler" })
				clips.Add(Clip(n, false));
			foreach (var d in GameData.Shared.GetDataArray<IAPData>()) clips.Add(Clip(d.SpriteName, false));
			clips.Add(Clip("effect", true));
			clips.Add(Clip("mark", true));
			lib.clips = clips.ToArray();
			return lib;
		}
	}

	static tk2dSpriteAnimationClip Clip(string name, bool once)
	{
		// Four frames at 8 fps make one pass last half a second. Frames carry no sprite name, so
		// playing a clip never changes which sprite is shown.
		return new tk2dSpriteAnimationClip {
			name = name, fps = 8, wrapMode = once ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop,
			frames = Enumerable.Range(0, 4).Select(i => new tk2dSpriteAnimationFrame { spriteName = null }).ToArray() };
	}

	// ---- scenes

	public static void Scene(int index)
	{
		// Finish runs only after every object of the scene exists. It goes through each root and
		// reaches the children made by Make and Child below it.
		Objects(index);
		foreach (var go in Host.SceneObjects()) if (go.transform.parent == null) Finish(go);
	}

	static void Objects(int index)
	{
		var camGo = new GameObject("Camera");
		camGo.transform.position = new Vector3(0, 0, -500);
		// An orthographic size of 1024 is half of the 2048-pixel screen height Program sets,
		// giving one pixel per world unit.
		camGo.AddComponent<Camera>().orthographicSize = 1024;
		// Scene 0 gets only the camera and the initializer with its logo, and returns before any
		// game object is built.
		if (index == 0)
		{
			var init = new GameObject("GameInitailizer").AddComponent<GameInitailizer>();
			var logo = Child(init, "logo");
			logo.AddComponent<tk2dSprite>().spriteName = "logo";
			var tw = Tween<TweenPosition>(logo, 1f, false, init, "OnAnimationEnd");
			// The tween starts from where the logo is placed.
			tw.from = logo.transform.localPosition = new Vector3(0, 300, 0);
			Set(init, "logoAnim", tw);
			Fill(init);
			return;
		}
		camGo.AddComponent<tk2dCamera>();
		camGo.AddComponent<InputManager>();
		var touch = camGo.AddComponent<CameraTouchHelper>();
		Fill(touch);
		// 512 is half of the 1024-pixel screen width.
		touch.rightAnchor.transform.localPosition = new Vector3(512, 0, 0);

		var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		var bgm = Make<AudioSource>(sound, "bgm");
		bgm.loop = true;
		bgm.clip = Resources.Load<AudioClip>("Sound/BGM/Main");
		Set(sound, "bgm", bgm);
		// Four looping-free effect sources are stored as an array, because sfxList takes an array
		// here.
		Set(sound, "sfxList", Enumerable.Range(0, 4).Select(i => Make<AudioSource>(sound, "sfx" + i)).ToArray());

		new GameObject("UIResourceManager").AddComponent<UIResourceManager>();
		// Awoken before ResourceManager (which turns it off), so that its first On() does not run its Awake and Off() again.
		var loading = new GameObject("ShotLoading").AddComponent<ShotLoading>();
		Fill(loading);
		var loadingText = Get<TextBox>(loading, "loadingText");
		loadingText.SetText("Loading");   // ShotLoading rewrites it only after a second
		loadingText.RenderText();
		var res = new GameObject("ResourceManager").AddComponent<ResourceManager>();
		Set(res, "shotLoading", loading);
		// The board container is set by hand before Fill, so Fill keeps it instead of adding a
		// placeholder.
		var board = Child(res, "BlockContainer");
		board.transform.localPosition = new Vector3(-270, -80, 0);
		Set(res, "BlockContainer", board.transform);
		var pool = Child(res, "ObjPool");
		// An inactive pool makes every object parked under it inactive in the hierarchy.
		pool.SetActive(false);
		Set(res, "ObjPool", pool.transform);
		Fill(res);

		Fill(new GameObject("BlockManager").AddComponent<BlockManager>());
		var bg = new GameObject("BGManager").AddComponent<BGManager>();
		Tap(bg.gameObject, bg, "OnBGClick");

		var ui = new GameObject("InGameUI").AddComponent<InGameUIManager>();
		var slot2 = Child(ui, "skillSlot2");
		// skillIcon2 sits under its own slot child and is set before Fill, so Fill skips it.
		Set(ui, "skillIcon2", Make<tk2dSprite>(slot2.transform, "skillIcon2"));
		Fill(ui);
		// These three objects start hidden.
		foreach (var n in new[] { "skillReadyObj", "skillReadyObj2", "shuffleBtn" }) Get<GameObject>(ui, n).SetActive(false);
		foreach (var n in new[] { "skillReadyObj", "skillReadyObj2" }) Get<GameObject>(ui, n).AddComponent<tk2dSprite>().SetSprite("skill_ready");
		foreach (var n in new[] { "skillIcon", "skillIcon2" }) Get<tk2dSprite>(ui, n).gameObject.SetActive(false);
		Tap(Get<tk2dSprite>(ui, "skillIcon").gameObject, ui, "UseSkill");
		Tap(Get<tk2dSprite>(ui, "skillIcon2").gameObject, ui, "UseSkill_Upgrade");
		Tap(Get<GameObject>(ui, "shuffleBtn"), ui, "OnShuffleClick");

		var cheat = new GameObject("CheckCheat").AddComponent<CheckCheat>();
		Tap(cheat.gameObject, cheat, "WhatTheFuck");   // no detector here: the handler it would call is tappable

		var gcGo = new GameObject("GameController");
		gcGo.AddComponent<GameStateMachine>();
		var gc = gcGo.AddComponent<GameController>();
		// The AI and the guide are components on the controller's own object.
		gc.enemyAI = gcGo.AddComponent<EnemyAI>();
		gc.heroGuide = gcGo.AddComponent<HeroPlayGuide>();
		Fill(gc.heroGuide);
		gc.heroGuide.point.gameObject.AddComponent<tk2dSprite>().spriteName = "point";
		gc.heroGuide.point.gameObject.SetActive(false);   // shown only while the guide plays
		Fill(gc);
		Taps(gc, "OnPause");
	}

	// ---- prefabs (Resources.Load("Prefab/...")); built as templates, so they get no lifecycle

	public static UnityEngine.Object Prefab(string path)
	{
		// Only "Prefab/" paths are built. The name is what follows those seven characters, so
		// "Prefab/UIShop" builds "UIShop".
		if (!path.StartsWith("Prefab/")) return null;
		string name = path.Substring(7);
		var root = Host.NewPrefab(name);
		// An unknown name destroys the fresh root and returns null.
		if (!Wire(root, name)) { UnityEngine.Object.DestroyImmediate(root); return null; }
		Finish(root);
		return root;
	}

	/// <summary>
	/// The type is looked up by name in the assembly that holds GameController, for prefabs whose
	/// name matches their class. An unknown name gives null.
	/// </summary>
	static Type Game(string name) { return typeof(GameController).Assembly.GetType(name); }

	static T Add<T>(GameObject root) where T : Component { return root.AddComponent<T>(); }

	static bool Wire(GameObject root, string name)
	{
		// Name prefixes are handled before the exact names in the switch.
		if (name.StartsWith("BG/")) { Fill(Add<BGMoverContainer>(root)); return true; }
		if (name.StartsWith("Effect/"))
		{
			var e = Add<BattleEffecter>(root);
			Set(e, "tk2dAnim", Anim(root, "effect"));
			var particle = Make<ParticleSystem>(e, "particle");
			particle.duration = 0.5f;
			Set(e, "particle", particle);
			if (name == "Effect/Effect_SpecialBlock") Add<tk2dSprite>(root);
			if (name == "Effect/Effect_Combo" || name == "Effect/Effect_CheerUp_2") Add<TextBox>(root);
			return true;
		}
		switch (name)
		{
			case "UIMain":
				var main = Add<UIMainManager>(root);
				Fill(main);
				Taps(main, "OnStartClick", "OnGameCenterClick", "OnCartClick", "OnUpgradeClick", "OnCharacterChangeClick", "OnOptionClick");
				return true;
			case "bg_black":
				var black = Add<UIBlackInOut>(root);
				Add<tk2dSprite>(root).spriteName = "black";
				var fade = Tween<TweenAlpha>(root, 0.5f, true, black, "OnFinish");
				fade.from = 0;
				Set(black, "tweenAlpha", fade);
				return true;
			case "UIStatus":
				var status = Add<UIStatusManager>(root);
				var boards = new List<UITweener>();
				foreach (var b in new[] { "heroBoard", "enemyBoard" })
				{
					var board = Make<UIStatusBoard>(status, b);
					Set(status, b, board);
					var itemSprite = Get<tk2dSprite>(board, "item");
					// The item sprite made by Make is moved under its board's itemSlot, and
					// tapping it calls ItemClicked.
					itemSprite.transform.parent = Get<GameObject>(board, "itemSlot").transform;
					Tap(itemSprite.gameObject, board, "ItemClicked");
					// One position tween per board is collected, in heroBoard then enemyBoard
					// order, into statusBoardList.
					boards.Add(Tween<TweenPosition>(board.gameObject, 0.5f, false, status, "OnFinishAnimate"));
				}
				Set(status, "statusBoardList", boards);
				var vs = Child(status, "vs");
				vs.AddComponent<tk2dSprite>().spriteName = "vs";
				Set(status, "vsList", new List<TweenScale> { Tween<TweenScale>(vs, 0.5f, false, null, null) });
				Set(status, "vsAlphaList", new List<TweenAlpha> { Tween<TweenAlpha>(vs, 0.5f, false, null, null) });
				Fill(status);
				return true;
			case "UIShop":
				var shop = Add<UIShopManager>(root);
				// Make gives each of the three sale items a BoxCollider.
				var items = Enumerable.Range(0, 3).Select(i => Make<UIShopSaleItem>(shop, "saleItem" + i)).ToList();
				foreach (var it in items) Tap(it.gameObject, it, "OnClick");
				Set(shop, "saleItemList", items);
				Set(shop, "tweenerList", new List<UITweener> { Tween<TweenPosition>(Child(shop, "door"), 0.5f, true, shop, "OnFinishAnimate") });
				Fill(shop);
				// itemBoard exists only after Fill, so its size is set afterwards.
				Get<tk2dSlicedSprite>(shop, "itemBoard").dimensions = new Vector2(400, 150);
				Taps(shop, "OnBuyClick", "OnEXITClick", "OnResetClick");
				return true;
			case "UIShopItem":
				Add<BoxCollider>(root);
				var item = Add<UIShopSaleItem>(root);
				Fill(item);
				Tap(root, item, "OnClick");
				return true;
			case "UIPopup":
			case "UIDescriptionPopup":
				var popup = name == "UIPopup" ? (MonoBehaviour)Add<UIPopupManager>(root) : Add<UIDescriptionPopupManager>(root);
				Fill(popup);
				Tap(Get<GameObject>(popup, "btn1"), popup, "btn1Clicked");
				Tap(Get<GameObject>(popup, "btn2"), popup, "btn2Clicked");
				return true;
			case "UIResult":
				var result = Add<UIResultManager>(root);
				Fill(result);
				// The revive button's transform becomes the parent of its images and gem texts
				// below.
				var revive = Get<GameObject>(result, "btn_revive").transform;
				foreach (var n in new[] { "btn_revive", "txt_Win", "txt_lose", "effect_Win", "effect_lose", "dubbler_effect", "img_revive", "img_revive2", "img_gem", "img_gem2" })
				{
					var shown = Get<GameObject>(result, n);
					shown.AddComponent<tk2dSprite>().spriteName = n;
					if (n.StartsWith("img_")) shown.transform.parent = revive;   // the revive button's faces
				}
				foreach (var n in new[] { "revive_gem", "revive_gem2" }) Get<TextBox>(result, n).transform.parent = revive;
				Get<TweenScale>(result, "newBestEffect").gameObject.AddComponent<tk2dSprite>().spriteName = "newBest";
				Taps(result, "btnMainClicked", "btnRetryClicked");
				Tap(Get<GameObject>(result, "btn_revive"), result, "btnReviveClicked");
				return true;
			case "UIPause":
			case "UIOption":
				var opt = name == "UIPause" ? (MonoBehaviour)Add<UIPauseManager>(root) : Add<UIOptionManager>(root);
				Fill(opt);
				Tap(Get<tk2dUIToggleButton>(opt, "sfxToggle").gameObject, opt, "OnSFXBtnClick");
				Tap(Get<tk2dUIToggleButton>(opt, "bgmToggle").gameObject, opt, "OnMusicBtnClick");
				if (opt is UIPauseManager) Taps(opt, "OnResumeClick", "OnQuitClick");
				else
				{
					Taps(opt, "OnReviewClick", "OnBackClick", "OnLanguageClick", "OnTutorialViewBtnClick");
					Tap(Get<GameObject>(opt, "btn_restore"), opt, "OnRestorePurchase");
				}
				return true;
			case "bg_language": Taps(Add<UILanguage>(root), "OnEnglishClick", "OnKoreanClick"); return true;
			case "UIUpgrade":
			case "UIIAP":
				var list = name == "UIIAP" ? (MonoBehaviour)Add<UIIAPManager>(root) : Add<UIUpgradeManager>(root);
				Fill(list);
				Taps(list, "OnBackClick", "OnMoreClick");
				return true;
			case "Upgrade_card":
			case "IAP_card":
				var card = name == "IAP_card" ? (MonoBehaviour)Add<UIIAPCard>(root) : Add<UIUpgradeCard>(root);
				Fill(card);
				Tap(Get<GameObject>(card, "btn"), card, "OnBuyClick");
				return true;
			case "UICharacterChange":
				var chr = Add<UICharacterChangeManager>(root);
				Fill(chr);
				Taps(chr, "OnLeftClick", "OnRightClick", "OnSelectClick", "OnBackClick", "OnMoreClick");
				Tap(Get<GameObject>(chr, "btn_random"), chr, "OnRandomClick");
				return true;
			case "bg_Random":
				var rnd = Add<UIRandom>(root);
				Fill(rnd);
				Taps(rnd, "OnOKClick");
				return true;
			case "bg_Gem": Fill(Add<UIGem>(root)); return true;
			case "bg_allCharacter": Fill(Add<UIAllCharactersUnlock>(root)); Add<tk2dSprite>(root).spriteName = name; return true;
			case "bg_DoubleGem": Add<UIDoubleGem>(root); Add<tk2dSprite>(root).spriteName = name; return true;
			case "UITutorial1":
			case "UITutorial3":
			case "UITutorial4":
				var tut = (MonoBehaviour)root.AddComponent(Game(name));
				Add<tk2dSprite>(root).spriteName = name;
				var finger = Child(tut, "finger");
				var move = Tween<TweenPosition>(finger, 2f, false, tut, "OnFinish");
				// The finger slides from x -200 to x 200 over two seconds.
				move.from = finger.transform.localPosition = new Vector3(-200, 0, 0);
				move.to = new Vector3(200, 0, 0);
				Set(tut, "finger", finger);
				Set(tut, "tween", move);
				// Four tutorial blocks are stored as a List<Block>, the type the field holds.
				Set(tut, "blocklist", Enumerable.Range(0, 4).Select(i => Make<TutorialBlock>(tut, "block" + i)).Cast<Block>().ToList());
				Fill(tut);
				Taps(tut, "OnBGClick");
				return true;
			case "UITutorial6":
				var tut6 = Add<UITutorial6>(root);
				Add<tk2dSprite>(root).spriteName = name;
				var finger6 = Child(tut6, "finger");
				var grow = Tween<TweenScale>(finger6, 1f, false, tut6, "OnFinish");
				// The finger grows from zero scale.
				grow.from = finger6.transform.localScale = Vector3.zero;
				Set(tut6, "finger", finger6);
				Set(tut6, "tween", grow);
				Fill(tut6);
				Taps(tut6, "OnBGClick");
				return true;
			case "UITutorial2": case "UITutorial5": case "UITutorial7": case "UITutorial8":
			case "UIUnlock1": case "UIUnlock2": case "UIUnlock3":
				var page = (MonoBehaviour)root.AddComponent(Game(name));
				Add<tk2dSprite>(root).spriteName = name;
				Fill(page);
				Taps(page, "OnBGClick");
				return true;
			case "StageChange": Fill(Add<StageChange>(root)); return true;
			case "GameEnding":
				var ending = Add<GameEnding>(root);
				Fill(ending);
				Get<tk2dSprite>(ending, "princessAnim").spriteName = "princess";
				return true;
			case "HeroUnit":
			case "MonsterUnit":
				var unit = name == "HeroUnit" ? (BaseUnit)Add<HeroUnit>(root) : Add<MonsterUnit>(root);
				var body = Child(unit, "unitSprite");
				Set(unit, "unitSprite", body.AddComponent<tk2dSprite>());
				Set(unit, "unitAnimation", Anim(body, null));
				var hpParent = Child(unit, "progressParent");
				Set(unit, "progressParent", hpParent.transform);
				Set(unit, "progressHp", Make<tk2dUIProgressBar>(hpParent.transform, "progressHp"));
				Set(unit, "textHp", Make<TextBox>(hpParent.transform, "textHp"));
				Fill(unit);
				// coinBoostEffect is a placeholder made by Fill, so it can be set to loop only
				// after Fill.
				if (unit is MonsterUnit) Get<ParticleSystem>(unit, "coinBoostEffect").loop = true;
				return true;
			case "Block":
			case "HeroBlock":
			case "SpecialBlock":
			case "MonsterBlock":
				// The collider comes before the block component, for the same reason as in Make.
				Add<BoxCollider>(root);
				var block = (Block)root.AddComponent(Game(name));
				Fill(block);
				// block.sprite is created by Fill. Only the plain Block prefab also gets the
				// animated "block3" clip.
				if (name == "Block") Anim(block.sprite.gameObject, "block3");
				return true;
			case "Line": Add<tk2dSlicedSprite>(root).spriteName = "line"; return true;
			case "BattleNumber":
				var number = Add<BattleNumber>(root);
				var text = Make<TextBox>(number, "text");
				var fadeOut = Tween<TweenAlpha>(text.gameObject, 1f, false, number, "OnFinished");
				// The number fades to fully clear over one second.
				fadeOut.to = 0;
				Set(number, "text", text);
				Set(number, "alphaAnim", fadeOut);
				Fill(number);
				return true;
			case "DropGem": Fill(Add<DropGem>(root)); return true;
			case "DoublerEffect":
				var dbl = Add<DoublerEffect>(root);
				var dsprite = Child(dbl, "sprite");
				Set(dbl, "sprite", dsprite.AddComponent<tk2dSprite>());
				Set(dbl, "anim", Anim(dsprite, "doubler"));
				return true;
		}
		// Reached when neither the prefixes nor the switch match the name.
		Debug.LogWarning("player: no prefab builder for Prefab/" + name);
		return false;
	}
}
