// The prefabs and Resources the game loads, built in code as Unity's editor would have authored them
// (blank art and silent clips stand in for the assets), and the small helpers the scenes are built with.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Condition = DragItemBehaviour.PositionValideCondition;
using Drop = DragItemBehaviour.DropModeEnum;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>
        /// Built once by BuildPrefabs and read by the scene-building code of this class.
        /// </summary>
        static GameObject worldPanelPrefab, levelButtonPrefab;
        /// <summary>
        /// Filled in order Dynamite, FireBomb, ClampBomb, DropBomb, PurpleOrb, Weight; it is
        /// cleared before refilling, so a second BuildPrefabs call does not duplicate entries.
        /// </summary>
        static readonly List<GameObject> itemPrefabs = new List<GameObject>();
        /// <summary>
        /// Shared material settings; metal is used by the DropBomb's body.
        /// </summary>
        static MaterialProperties wood, metal;

        /// <summary>
        /// Registers under a lookup name each clip, sprite and factory-built prefab that is later
        /// loaded by name.
        /// </summary>
        static void RegisterResources()
        {
            foreach (string music in new[] { "record20150801144132", "record20150413224933", "198489__audio-contributor__african-tribal-drums-beat-3" })
            {
                // Each music clip is made 120 seconds long.
                EngineHost.RegisterResource(music, AudioClip.Create(music, 120f));
            }
            string[] effects = { "UI_ButtonClick", "UI_ButtonClickLock", "UI_Point", "Game Over Sound", "Victory Sound Effect", "star-1", "star-2", "star-3", "clamp", "fire7s" };
            // Lengths in seconds, paired by index with the names above; effects[i] gets
            // lengths[i], so both arrays must keep the same length and order.
            float[] lengths = { 0.2f, 0.3f, 0.1f, 3f, 3f, 0.6f, 0.6f, 0.6f, 0.3f, 7f };
            for (int i = 0; i < effects.Length; i++) EngineHost.RegisterResource(effects[i], AudioClip.Create(effects[i], lengths[i]));
            EngineHost.RegisterResource("Hand", Art("Hand"));
            EngineHost.RegisterResource("HandTouch", Art("HandTouch"));

            // Prefabs are given as factories to EngineHost.Asset and registered under the name the
            // game loads them by.
            EngineHost.RegisterResource("HighlightUtil", EngineHost.Asset(() => Node("HighlightUtil", null, typeof(HighlightUtil))));
            EngineHost.RegisterResource("MonoHighLight", EngineHost.Asset(() => Node("MonoHighLight", null, typeof(SpriteRenderer), typeof(Animator))));
            EngineHost.RegisterResource(InventorySlot.RESOURCES_PATH, EngineHost.Asset(() =>
            {
                GameObject slot = Ui("InventorySlot", null, typeof(Image), typeof(InventorySlot));
                // The slot's image child is wired as its icon, and its "Count" text child is the
                // label Player reads for the item count.
                slot.GetComponent<InventorySlot>().UiImage = Ui("Icon", slot.transform, typeof(Image)).GetComponent<Image>();
                Tmp(slot.transform, "Count", "x0");
                return slot;
            }));
            EngineHost.RegisterResource("Toast", EngineHost.Asset(() =>
            {
                GameObject toast = Ui("Toast", null, typeof(Toast), typeof(AutoRecycle));
                Tmp(toast.transform, "Points", "");
                Ui("Image", toast.transform, typeof(Image));
                return toast;
            }));
            EngineHost.RegisterResource("TouchPrefab", EngineHost.Asset(() => Ui("TouchPrefab", null, typeof(Image))));
            EngineHost.RegisterResource("FireEffect", EngineHost.Asset(() => Effect("FireEffect", true)));
            EngineHost.RegisterResource("MissionHeightGraphic", EngineHost.Asset(() =>
            {
                GameObject graphic = Node("MissionHeightGraphic", null, typeof(MissionHeightGraphic));
                // The two line children are assigned to private fields by name.
                EngineHost.SetField(graphic.GetComponent<MissionHeightGraphic>(), "targetUI", Node("Target", graphic.transform, typeof(LineRenderer)));
                EngineHost.SetField(graphic.GetComponent<MissionHeightGraphic>(), "currentUI", Node("Current", graphic.transform, typeof(LineRenderer)));
                return graphic;
            }));
            // The wall prefab is registered under the key Wall.Tag.
            EngineHost.RegisterResource(Wall.Tag, EngineHost.Asset(() => Node("Wall", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(VelocityHelper), typeof(Wall))));
        }

        static void BuildPrefabs()
        {
            // Arguments are density then resistance: wood is 1 and 10, metal is 2 and 1. The
            // materials are made first because the DropBomb factory below reads metal.
            wood = MaterialOf("Wood", MaterialProperties.MaterialType.Wood, 1f, 10f);
            metal = MaterialOf("Metal", MaterialProperties.MaterialType.StealBeam, 2f, 1f);

            worldPanelPrefab = EngineHost.Asset(() =>
            {
                GameObject panel = Ui("WorldPanel", null);
                Tmp(panel.transform, "WorldName", "");
                // The Levels child has a grid layout for the level buttons.
                Ui("Levels", panel.transform, typeof(GridLayoutGroup));
                return panel;
            });
            levelButtonPrefab = EngineHost.Asset(() =>
            {
                // LevelButtonClick on the same object wires the button's click to LoadLevel when
                // the button wakes.
                GameObject button = Ui("LevelButton", null, typeof(Image), typeof(Button), typeof(Animator), typeof(LoadLevelOnClick), typeof(LevelButtonClick));
                LoadLevelOnClick load = button.GetComponent<LoadLevelOnClick>();
                load.text = Tmp(button.transform, "Number", "");
                load.normalGradient = Gradient("Normal");
                load.hightLightGradient = Gradient("Highlight");
                // The sprites named Stars0 to Stars3 and Lock are the ones Player.Screen reads
                // back as "0*" to "3*" and "#".
                load.stars0 = Art("Stars0");
                load.stars1 = Art("Stars1");
                load.stars2 = Art("Stars2");
                load.stars3 = Art("Stars3");
                load.Lock = Art("Lock");
                load.soundUnlock = Clip("UI_ButtonClick");
                load.soundLock = Clip("UI_ButtonClickLock");
                return button;
            });

            // Clearing first keeps the list at one prefab of each kind.
            itemPrefabs.Clear();
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                GameObject item = Item<DynamiteBehaviour>("Dynamite", ItemActivationEnum.EXPLOSION_BUTTON, Condition.NO_COLLIDER, Drop.Finger);
                item.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.9f);
                // Arguments come in name and value pairs; a nested Fields call returns the object
                // it filled, so it can be passed inline as a value.
                Fields(item.GetComponent<DynamiteBehaviour>(), "fireWickPosition", new Vector2(0f, 0.5f), "fireWickEffect", Effect("FireWick", true),
                    "explosionEffect", Effect("Explosion", false), "fragmentBurstEffect", Effect("Fragments", false), "explosionEffectSounds", Clips("explosion"),
                    "shakeForce", 1f, "delay", 2f, "damageRadius", Fields(new PhysicDamageRadius(), "damage", 100f, "range", 4.5f),
                    "shockWave", Fields(new ShockWave(), "force", 3f, "range", 4.5f));
                return item;
            }));
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                GameObject item = Item<FireBombBehaviour>("FireBomb", ItemActivationEnum.EXPLOSION_BUTTON, Condition.NO_COLLIDER, Drop.Finger);
                item.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
                Fields(item.GetComponent<FireBombBehaviour>(), "fireWickPosition", new Vector2(0f, 0.4f), "fireWickEffect", Effect("FireWick", true),
                    "explosionEffect", Effect("Explosion", false), "fragmentBurstEffect", Effect("Fragments", false), "explosionEffectSounds", Clips("fire-explosion"),
                    "shakeForce", 0.5f, "delay", 2f, "FireBurstRadius", Fields(new FireBurstRadius(), "burst", 1f, "range", 3f),
                    "shockWave", Fields(new ShockWave(), "force", 1f, "range", 3f));
                return item;
            }));
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                GameObject item = Item<ClampBombBehaviour>("ClampBomb", ItemActivationEnum.EXPLOSION_BUTTON, Condition.CLAMP_TO_COMPONENT2D, Drop.Finger);
                item.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                // The LED child is created inactive.
                Node("LedEffect", item.transform, typeof(SpriteRenderer)).SetActive(false);
                Fields(item.GetComponent<ClampBombBehaviour>(), "explosionEffect", Effect("Explosion", false), "fragmentBurstEffect", Effect("Fragments", false),
                    "explosionEffectSounds", Clips("clamp-explosion"), "shakeForce", 0.5f, "shockWave", Fields(new ShockWave(), "force", 2f, "range", 2f));
                return item;
            }));
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                // Dropped from the sky and set off on drop; it also gets a breakable metal body of
                // type ITEM on its own box collider, and ExploseOnBroke is linked to that body.
                GameObject item = Item<DropBombBehaviour>("DropBomb", ItemActivationEnum.ON_DROP, Condition.NONE, Drop.Sky);
                BoxCollider2D box = item.GetComponent<BoxCollider2D>();
                box.size = new Vector2(0.8f, 0.8f);
                Destructible body = item.AddComponent<Destructible>();
                Fields(body, "component2DType", Component2DType.ITEM, "IsBreakable", true, "materialProperties", metal, "colliders2D", new Collider2D[] { box });
                Fields(item.AddComponent<ExploseOnBroke>(), "destructible", body, "pysicDamageRadius", Fields(new PhysicDamageRadius(), "damage", 80f, "range", 3f),
                    "fireBurstRadius", new FireBurstRadius(), "shockWave", Fields(new ShockWave(), "force", 3f, "range", 3f), "explosionEffect", Effect("Explosion", false),
                    "shakeForce", 1f, "explosionEffectSounds", Clips("explosion"));
                // The button's collider rides on the bomb's body (joints hold no force here), so an impact reaches it at the bomb's speed.
                GameObject button = Node("Button", item.transform, typeof(BoxCollider2D), typeof(FixedJoint2D), typeof(ButtonBehaviour));
                // The button sits half a unit below the bomb's centre.
                button.transform.localPosition = new Vector3(0f, -0.5f);
                button.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.2f);
                // The joint ties the button to the bomb's own rigidbody.
                button.GetComponent<FixedJoint2D>().connectedBody = item.GetComponent<Rigidbody2D>();
                return item;
            }));
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                GameObject item = Item<PurpleOrbBehaviour>("PurpleOrb", ItemActivationEnum.EXPLOSION_BUTTON, Condition.NO_COLLIDER, Drop.Finger);
                BoxCollider2D box = item.GetComponent<BoxCollider2D>();
                box.size = new Vector2(0.6f, 0.6f);
                Node("OrbEffects", item.transform, typeof(SpriteRenderer));
                Node("BlackHoleEffector", item.transform);
                Fields(item.GetComponent<PurpleOrbBehaviour>(), "durration", 3f, "blackHoleEffect", Effect("BlackHole", false), "collider2D", box,
                    "damageRadiusOverSeconds", new[] { Fields(new SimpleDamageRadiusOverSeconds(), "totalDamage", 30f, "duration", 3f, "frequency", 5f, "range", 2f) });
                return item;
            }));
            itemPrefabs.Add(EngineHost.Asset(() =>
            {
                GameObject item = Item<WeightBehaviour>("Weight", ItemActivationEnum.ON_DROP, Condition.NONE, Drop.Sky);
                item.GetComponent<BoxCollider2D>().size = new Vector2(1f, 0.8f);
                // Mass 10 makes the weight ten times as heavy as a body of mass 1.
                item.GetComponent<Rigidbody2D>().mass = 10f;
                EngineHost.SetField(item.GetComponent<WeightBehaviour>(), "sounds", Clips("weight-hit"));
                // A falling preview made of a line and a ghost sprite, each on its own child.
                FallingPreview preview = item.AddComponent<FallingPreview>();
                preview.LineRenderer = Node("Line", item.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
                preview.Ghost = Node("Ghost", item.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                preview.Ghost.sprite = Art("WeightGhost");
                return item;
            }));
        }

        /// <summary>An item the player drags from the inventory: body, collider, sprite, drag handling and its behaviour.</summary>
        static GameObject Item<T>(string name, ItemActivationEnum activation, Condition condition, Drop mode) where T : BaseItemBehaviour
        {
            // Every item gets a body, a box collider, a sprite, drag handling, its own behaviour T
            // and AutoRecycle; the box size is set afterwards by each caller.
            GameObject item = Node(name, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(DragItemBehaviour), typeof(T), typeof(AutoRecycle));
            item.tag = DragItemBehaviour.Tag;
            // The world sprite uses the item's name and the inventory icon uses the name plus
            // "Icon"; the name is also the prefab name that Player matches in PointOf.
            item.GetComponent<SpriteRenderer>().sprite = Art(name);
            DragItemBehaviour drag = item.GetComponent<DragItemBehaviour>();
            // The private dragId field is set by name to the item's name.
            EngineHost.SetField(drag, "dragId", name);
            drag.UiSprite = Art(name + "Icon");
            drag.ConditionForDrop = condition;
            drag.DropMode = mode;
            EngineHost.SetField(item.GetComponent<T>(), "itemActivationEnum", activation);
            return item;
        }

        /// <summary>A pooled particle effect that turns itself off (and goes back to its pool) once it has played.</summary>
        static GameObject Effect(string name, bool loop)
        {
            GameObject effect = Node(name, null, typeof(ParticleSystem), typeof(AutoDisable), typeof(AutoRecycle));
            // Looping effects keep playing; the others play once.
            effect.GetComponent<ParticleSystem>().loop = loop;
            return effect;
        }

        static MaterialProperties MaterialOf(string name, MaterialProperties.MaterialType type, float density, float resistance)
        {
            MaterialProperties material = ScriptableObject.CreateInstance<MaterialProperties>();
            material.name = name;
            // Collision and destruction clips take the lower-cased material name plus "-hit" or
            // "-break", so "Wood" asks for "wood-hit"; these names are not among those
            // RegisterResources registers, so Clip makes new half-second clips for them.
            return Fields(material, "materialType", type, "density", density, "resistance", resistance,
                "collisionClip", Clips(name.ToLowerInvariant() + "-hit"), "destructionClip", Clips(name.ToLowerInvariant() + "-break"));
        }

        // ---- helpers ------------------------------------------------------------------------------

        /// <summary>Sets fields by name, as the inspector would: Fields(target, "name", value, ...).</summary>
        static T Fields<T>(T target, params object[] namesAndValues)
        {
            // Arguments alternate name and value, so every even position must hold a string and
            // the count must be even; a name without a value makes the index i+1 run past the end.
            for (int i = 0; i < namesAndValues.Length; i += 2) EngineHost.SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
            return target;
        }

        static GameObject Node(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // SetParent with false keeps the new object's local position, rotation and scale
            // rather than its world ones.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            // RectTransform is put first, ahead of the requested components.
            List<Type> all = new List<Type> { typeof(RectTransform) };
            all.AddRange(components);
            return Node(name, parent, all.ToArray());
        }

        static GameObject Panel(Transform parent, string name)
        {
            GameObject panel = Ui(name, parent);
            // Panels start inactive.
            panel.SetActive(false);
            return panel;
        }

        static Button Btn(Transform parent, string name, UnityAction onClick)
        {
            // Every button made here plays the UI_ButtonClick clip on click and gets the given
            // listener.
            GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(PlaySoundOnClick));
            go.GetComponent<PlaySoundOnClick>().sound = Clip("UI_ButtonClick");
            Button button = go.GetComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        static TextMeshProUGUI Tmp(Transform parent, string name, string text)
        {
            TextMeshProUGUI label = Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        static Text Txt(Transform parent, string name, string text)
        {
            Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        static Slider Sld(Transform parent, string name, float max, bool wholeNumbers)
        {
            Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
            // Only the maximum is set; the minimum keeps the slider's default.
            slider.maxValue = max;
            slider.wholeNumbers = wholeNumbers;
            return slider;
        }

        static TMP_ColorGradient Gradient(string name)
        {
            TMP_ColorGradient gradient = ScriptableObject.CreateInstance<TMP_ColorGradient>();
            gradient.name = name;
            return gradient;
        }

        /// <summary>
        /// A named 64×64 sprite.
        /// </summary>
        static Sprite Art(string name) { return Sprite.Create(name, new Rect(0f, 0f, 64f, 64f)); }

        /// <summary>The registered clip of that name, else a new silent half-second clip.</summary>
        static AudioClip Clip(string name) { return Resources.Load<AudioClip>(name) ?? AudioClip.Create(name, 0.5f); }

        /// <summary>
        /// A one-element array holding the clip of that name.
        /// </summary>
        static AudioClip[] Clips(string name) { return new[] { Clip(name) }; }
    }

    /// <summary>
    /// The click the editor stores on the level-button prefab (Button.onClick -> LoadLevelOnClick.LoadLevel).
    /// Unity copies such stored calls with the prefab; here the prefab carries this component, which adds it.
    /// </summary>
    public class LevelButtonClick : MonoBehaviour
    {
        /// <summary>
        /// The listener is added once per instance, when it wakes; the object needs both a Button
        /// and a LoadLevelOnClick, as levelButtonPrefab provides.
        /// </summary>
        void Awake() { GetComponent<Button>().onClick.AddListener(GetComponent<LoadLevelOnClick>().LoadLevel); }
    }
}
