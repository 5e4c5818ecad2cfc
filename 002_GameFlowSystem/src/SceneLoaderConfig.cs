/*
 * A ScriptableObject asset that maps each game flow context to the scenes it loads. Each
 * LoadingInfo keeps scene objects for the editor's custom inspector and the matching names as
 * strings hidden from the inspector. The constructor gathers every context entry into AllContexts
 * so callers can search them as one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoaderConfig : ScriptableObject {

    // This is used by Editor script to populate the splash screen scene list
    [SerializeField]    // required for Editor custom inspector
    private List<UnityEngine.Object> _splashScreenInfo = new List<UnityEngine.Object>();

    /// <summary>
    /// String form of the splash scenes, kept out of the inspector.
    /// </summary>
    [HideInInspector]
    public List<string> SplashScreenNames = new List<string>();

    public LoadingInfo BootMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Boot);

    public LoadingInfo MapMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Map);

    public LoadingInfo LevelInfoMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.LevelInfo);

    public LoadingInfo GearUpMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.GearUp);

    public LoadingInfo LoadingMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Loading);

    public LoadingInfo TallyMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Tally);

    public LoadingInfo MyGolferMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.MyGolfer);

    public LoadingInfo SettingsMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Settings);

    public LoadingInfo ClubhouseMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Clubhouse);

    public LoadingInfo StatsMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Stats);

    public LoadingInfo VersusBettingMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.VersusBettingMain);

    public LoadingInfo IAPShopMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.IAPShop);

    public LoadingInfo DailyMainMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.DailyMain);

    public LoadingInfo DownloadCourseMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.DownloadCourse);

    public LoadingInfo GenderSelectionMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.GenderSelection);

    public LoadingInfo SmartTipsMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.SmartTips);

    public LoadingInfo MainMenuInfo = new LoadingInfo(GameFlowContextGroup.ContextID.Main);

    /// <summary>
    /// Built once in the constructor. It holds the LoadingInfo instances present at that moment,
    /// not the field variables, so a field later set to another object is not reflected here.
    /// </summary>
    private List<LoadingInfo> _allContexts;

    public List<LoadingInfo> AllContexts { get { return _allContexts; } }

    public SceneLoaderConfig()
        : base() {
        // Field initializers run before the constructor body, so every entry is already
        // constructed here. The list holds 17 contexts, one per field above.
        _allContexts = new List<LoadingInfo> {
            BootMenuInfo,
            MapMenuInfo,
            LevelInfoMenuInfo,
            GearUpMenuInfo,
            LoadingMenuInfo,
            TallyMenuInfo,
            MyGolferMenuInfo,
            SettingsMenuInfo,
            ClubhouseMenuInfo,
            StatsMenuInfo,
            VersusBettingMenuInfo,
            IAPShopMenuInfo,
            DailyMainMenuInfo,
            DownloadCourseMenuInfo,
            GenderSelectionMenuInfo,
            SmartTipsMenuInfo,
            MainMenuInfo
        };
    }

    [Serializable]
    public class LoadingInfo {
        [SerializeField]    // required for Editor custom inspector
        private UnityEngine.Object _mainScene;

        /// <summary>
        /// Name form of _mainScene. It is null until something assigns it, since the constructor
        /// leaves it unset.
        /// </summary>
        [HideInInspector]
        public string MainSceneName;

        [SerializeField]    // required for Editor custom inspector
        private List<UnityEngine.Object> _additionalScenes;

        [HideInInspector]
        public List<string> AdditionalSceneNames;

        /// <summary>
        /// Private and without SerializeField, so Unity does not serialize it. Its value comes only
        /// from the constructor argument.
        /// </summary>
        private GameFlowContextGroup.ContextID _contextId;

        public GameFlowContextGroup.ContextID ContextId { get { return _contextId; } }

        public LoadingInfo(GameFlowContextGroup.ContextID id) {
            _contextId = id;
            // Both lists start empty rather than null. _mainScene and MainSceneName stay unset.
            _additionalScenes = new List<UnityEngine.Object>();
            AdditionalSceneNames = new List<string>();
        }
    }
}
