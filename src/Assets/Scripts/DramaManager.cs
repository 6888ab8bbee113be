/*
 * Loads the "Configs/dramas" JSON resource into an in-memory list of dramas and looks them up by
 * tag; each drama has a scene name, a tag and a tree of steps. Init must run before any lookup,
 * since dramaListVO is null until then. For each scene it builds a "<scene>_default" drama from
 * the "default" steps, then one drama per entry in "dramas". A step with a "next" array becomes a
 * DramaStepSetVO whose children are parsed recursively. ShowDramaAnimDialog plays a blind
 * transition and opens the scene's animation dialog, and GetDramaBySidestoryLevel maps side-story
 * levels to fixed tags.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class DramaManager
{
    
    /// <summary>
    /// Null until Init runs; every lookup method dereferences it.
    /// </summary>
    private static DramaListVO dramaListVO;
    
    public static void Init()
    {
        var configTextAsset = Resources.Load<TextAsset>("Configs/dramas");
        var jsonNode = JSON.Parse(configTextAsset.text);
        
        // 提前读取多配 Self Defined Dict
        selfDefinedDict = new Dictionary<string, List<string>>();
        // Rebuilt on every Init, so a second call replaces the entries rather than merging them;
        // each target name maps to the values that GetAnimControllerAssetName treats as sharing
        // one controller.
        if (jsonNode["self_defined"] != null)
        {
            foreach (var kv in jsonNode["self_defined"].AsObject)
            {
                var list = new List<string>();
                foreach (var ja in kv.Value.AsArray)
                {
                    list.Add(ja.Value);
                }
                selfDefinedDict[kv.Key] = list;
            }
        }
        
        dramaListVO = new DramaListVO();

        dramaListVO.Dramas = new List<DramaVO>();
        
        // Shared with the parseSteps closure and refilled per scene, so "$name" targets resolve
        // only against the refs of the scene being parsed.
        Dictionary<string, string> refsDict = new Dictionary<string, string>();
        string sceneName = null;
        
        // Declared as null first so the lambda can call itself for nested "next" arrays, since C#
        // does not let a lambda read a local in its own initializer.
        Func<JSONNode, string, List<DramaStepVO>> parseSteps = null;
        
        // parse steps
        parseSteps = (JSONNode stepsJson, string dramaTag) =>
        {
            var result = new List<DramaStepVO>();
            
            foreach (var stepJson in stepsJson.AsArray)
            {
                // A step with "next" becomes a DramaStepSetVO with its parsed children in
                // NextDramas; apart from that, both branches read the same fields.
                if (stepJson["next"] != null)
                {
                    var stepSetVo = new DramaStepSetVO();
                    stepSetVo.DramaTag = dramaTag;
                    stepSetVo.Name = stepJson["target"].Value;

                    // Example: with refs {"hero":"Player01"} the target "$hero" gets Name "hero"
                    // and Target "Player01"; every "$" name must appear in the scene's refs, or
                    // the dictionary indexer throws and Init stops.
                    if (stepSetVo.Name.StartsWith("$"))
                    {
                        // 引用对象名
                        stepSetVo.Name = stepSetVo.Name.Substring(1);
                        // 渲染引用对象
                        stepSetVo.Target = refsDict[stepSetVo.Name];
                    }
                    else
                    {
                        stepSetVo.Target = stepSetVo.Name;
                    }
                    
                    if (stepJson["value"] != null)
                    {
                        stepSetVo.Value = stepJson["value"].Value;
                    }
                    // Missing flags default to false.
                    stepSetVo.Animated = stepJson["animated"] != null && stepJson["animated"].AsBool;
                    stepSetVo.TriggerComplete = stepJson["trigger_complete"] != null && stepJson["trigger_complete"].AsBool;

                    if (stepJson["skip_to"] != null)
                    {
                        stepSetVo.SkipTo = stepJson["skip_to"].Value;
                    }

                    // Children get the parent's drama tag, which later selects their animation
                    // controller.
                    stepSetVo.NextDramas = parseSteps(stepJson["next"], dramaTag).ToArray();
                    
                    result.Add(stepSetVo);
                }
                else
                {
                    var stepVo = new DramaStepVO();
                    
                    stepVo.DramaTag = dramaTag;
                    stepVo.Name = stepJson["target"].Value;

                    if (stepVo.Name.StartsWith("$"))
                    {
                        // 引用对象名
                        stepVo.Name = stepVo.Name.Substring(1);
                        // 渲染引用对象
                        stepVo.Target = refsDict[stepVo.Name];
                    }
                    else
                    {
                        stepVo.Target = stepVo.Name;
                    }
                    
                    if (stepJson["value"] != null)
                    {
                        stepVo.Value = stepJson["value"].Value;
                    }
                    stepVo.Animated = stepJson["animated"] != null && stepJson["animated"].AsBool;
                    stepVo.TriggerComplete = stepJson["trigger_complete"] != null && stepJson["trigger_complete"].AsBool;
                    
                    if (stepJson["skip_to"] != null)
                    {
                        stepVo.SkipTo = stepJson["skip_to"].Value;
                    }
                    
                    result.Add(stepVo);
                }
            }
            return result;
        };
        
        foreach (var sceneConfigJson in jsonNode["configs"].AsArray)
        {
            sceneName = sceneConfigJson["scene"].Value;
            // Cleared per scene so refs from one scene never leak into the next.
            refsDict.Clear();
            if (sceneConfigJson["refs"] != null)
            {
                foreach (var kv in sceneConfigJson["refs"].AsObject)
                {
                    refsDict[kv.Key] = kv.Value;
                }
            }
            
            var defaultJson = sceneConfigJson["default"];
            var defaultVo = new DramaVO();
            defaultVo.Scene = sceneName;
            // Scene "prison" gets tag "prison_default", the same string GetDefaultDramaVo builds
            // for lookup.
            defaultVo.Tag = string.Format("{0}_{1}", sceneName, "default");
            defaultVo.ShouldReset = false;
            defaultVo.Steps = parseSteps(defaultJson, defaultVo.Tag).ToArray();
            
            dramaListVO.Dramas.Add(defaultVo);

            foreach (var dramaJson in sceneConfigJson["dramas"].AsArray)
            {
                var dramaVo = new DramaVO();
                dramaVo.Scene = sceneName;
                dramaVo.Tag = dramaJson["tag"].Value;
                // Unlike the step flags, "reset" defaults to true when absent; default dramas are
                // always set to false above.
                dramaVo.ShouldReset = dramaJson["reset"] == null || dramaJson["reset"].AsBool;
                dramaVo.Steps = parseSteps(dramaJson["steps"], dramaVo.Tag).ToArray();
                dramaListVO.Dramas.Add(dramaVo);
            }
        }
        
        // Includes the default dramas: 2 scenes with 3 dramas each give 8.
        dramaListVO.DramaCount = dramaListVO.Dramas.Count;
        
    }
    
    /// <summary>
    /// Empty until Init fills it, so before then every step falls back to the per-drama controller
    /// name.
    /// </summary>
    static Dictionary<string, List<string>> selfDefinedDict = new Dictionary<string, List<string>>();
    public static string GetAnimControllerAssetName(DramaStepVO stepVo)
    {
        // Example: with self_defined {"door":["open"]}, a step named "door" with value "open" uses
        // "AnimationControllers/door", while value "shut" in drama "S00003" uses
        // "AnimationControllers/door_S00003".
        if (selfDefinedDict.ContainsKey(stepVo.Name) && selfDefinedDict[stepVo.Name].Contains(stepVo.Value))
        {
            return string.Format("AnimationControllers/{0}", stepVo.Name);
        }
        
        return string.Format("AnimationControllers/{0}_{1}", stepVo.Name, stepVo.DramaTag);
    }

    public static DramaVO GetDramaVoByTag(string dramaTag)
    {
        // Find returns null when no drama has the tag; if tags repeat, the first one loaded wins.
        return dramaListVO.Dramas.Find(x => x.Tag == dramaTag);
    }
    
    public static DramaVO GetDefaultDramaVo(string sceneName)
    {
        var defaultTag = string.Format("{0}_{1}", sceneName, "default");
        return GetDramaVoByTag(defaultTag);
    }

    public static void ShowDramaAnimDialog(DramaContext context, Action callback = null)
    {
        const string transitionPath = "Transitions/{0}";
        const TransitionType transitionType = TransitionType.Blind;

        // Formatting the enum gives its name, so this loads "Transitions/Blind".
        var transitionAsset = Resources.Load<TransitionBase>(string.Format(transitionPath, transitionType));
        var transition = UnityEngine.Object.Instantiate(transitionAsset);
        transition.Initialize();
        transition.OnEnter();

        // The order is: callback once (then cleared), then OnExit, then the scene's dialog; a
        // scene not listed opens no dialog, but the transition still exits.
        transition.OnEnterDidFinish = (TransitionType x) =>
        {
            if (callback != null)
            {
                callback();
                callback = null;
            }
            transition.OnExit();
            switch (context.CurrentDrama.Scene)
            {
                case "prison":
                    DialogManager.ShowDialog(DialogType.PrisonAnimDialog, context, DialogShowOption.STACK);
                    break;
                case "outdoor":
                    DialogManager.ShowDialog(DialogType.OutDoorAnimDialog, context, DialogShowOption.STACK);
                    break;
                case "opendoor":
                    DialogManager.ShowDialog(DialogType.OpenDoorAnimDialog, context, DialogShowOption.STACK);
                    break;
                case "burrow":
                    DialogManager.ShowDialog(DialogType.BurrowAnimDialog, context, DialogShowOption.STACK);
                    break;
                case "escape":
                    DialogManager.ShowDialog(DialogType.EscapeSuccessDialog, context, DialogShowOption.STACK);
                    break;
            }
        };

        // The transition's object is destroyed only after its exit finishes.
        transition.OnExitDidFinish = (TransitionType x) =>
        {
            UnityEngine.Object.Destroy(transition.gameObject);
            transition = null;
        };
    }


    /// <summary>
    /// isEnter matters only for levels 1 and 4, and level 4 leaving shares "S00004" with level 5.
    /// Levels outside 1 to 6 keep the empty tag, so the lookup returns null unless a drama has an
    /// empty tag.
    /// </summary>
    public static DramaVO GetDramaBySidestoryLevel(int level, bool isEnter = false)
    {
        string dramaTag = string.Empty;
        switch (level)
        {
            case 1:
                dramaTag = isEnter ? "S00001" : "S00002";
                break;
            case 2:
                dramaTag = "S00011";
                break;
            case 3:
                dramaTag = "S00003";
                break;
            case 4:
                dramaTag = isEnter ? "S00005" : "S00004";
                break;
            case 5:
                dramaTag = "S00004";
                break;
            case 6:
                dramaTag = "S00006";
                break;
        }
        return GetDramaVoByTag(dramaTag);
    }
}
