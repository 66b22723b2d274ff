/*
 * Adds extension methods to GameObject, GameObject[], int[] and bool[] that wrap common Unity UI
 * and transform tasks into one-line calls. Visibility and input go through a CanvasGroup:
 * EnableDrag and VisibleObj add one when it is missing, while getAlpha and setAlpha expect one to
 * exist already. Image helpers read and write the Image component and its CanvasRenderer. Move,
 * rotate, scale and value animations are handed to iTween, which runs them over later frames and,
 * when given a target object and a method name, calls that method by name when the tween ends.
 * Many move helpers first activate the object and snap it to a start object so the tween begins
 * from a known place.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    /// <summary> 隱藏廣告 </summary>
    public static void HAdHideAndSetDefaultPos(this GameObject obj)
    {
        RectTransform objDefaultPos;
        objDefaultPos = obj.GetComponent<RectTransform>();
        // Anchored position is measured from the RectTransform's anchors, so this fixed offset
        // lands in different screen spots for different anchor setups; the object is hidden
        // afterwards.
        objDefaultPos.anchoredPosition = new Vector2(-370, -180);
        obj.SetActive(false);
    }

    /// <summary> 隱藏廣告 </summary>
    public static void HAdHideAndSetPos(this GameObject obj, Vector2 pos)
    {
        RectTransform objDefaultPos;
        objDefaultPos = obj.GetComponent<RectTransform>();
        // The caller chooses the anchored position here; the object is still deactivated
        // afterwards.
        objDefaultPos.anchoredPosition = pos;
        obj.SetActive(false);
    }

    /// <summary> 設定可以拖拉或按下(預設可拖拉) </summary>
    public static void EnableDrag(this GameObject obj, bool mode = true)
    {

        // A CanvasGroup is added on first use, so this works on any object and later calls reuse
        // the same component.
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }

        // With both flags false, the object and its children stop receiving pointer events and
        // their selectables become non-interactable; true restores both.
        obj.GetComponent<CanvasGroup>().interactable = mode;
        obj.GetComponent<CanvasGroup>().blocksRaycasts = mode;
    }

    /// <summary> 設定可以拖拉或按下(預設可拖拉) </summary>
    public static void EnableDrag(this GameObject[] obj, bool mode = true)
    {
        // Each element gets the same treatment as the single-object overload; a null element would
        // throw, because none is skipped here.
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i].GetComponent<CanvasGroup>() == null)
            {
                obj[i].AddComponent<CanvasGroup>();
            }

            obj[i].GetComponent<CanvasGroup>().interactable = mode;
            obj[i].GetComponent<CanvasGroup>().blocksRaycasts = mode;
        }
    }

    /// <summary> 設定可見度 </summary>
    public static void VisibleObj(this GameObject obj, bool mode)
    {
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }

        // Alpha only takes the two extremes here: 1 when shown and 0 when hidden.
        if (mode)
        {
            obj.GetComponent<CanvasGroup>().alpha = 1;
        }
        else 
        {
            obj.GetComponent<CanvasGroup>().alpha = 0;
        }

        // Turning interactable and blocksRaycasts off with alpha keeps a hidden object from
        // catching clicks; ignoreParentGroups also follows mode, so a shown object ignores the
        // settings of parent CanvasGroups.
        obj.GetComponent<CanvasGroup>().interactable = mode;
        obj.GetComponent<CanvasGroup>().blocksRaycasts = mode;
        obj.GetComponent<CanvasGroup>().ignoreParentGroups = mode;
    }
    /// <summary> 設定可見度 </summary>
    public static void VisibleObj(this GameObject[] obj, bool mode = true)
    {
        // Unlike the single-object overload, this loop leaves ignoreParentGroups unchanged, and
        // mode defaults to true.
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i].GetComponent<CanvasGroup>() == null)
            {
                obj[i].AddComponent<CanvasGroup>();
            }

            if (mode)
            {
                obj[i].GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                obj[i].GetComponent<CanvasGroup>().alpha = 0;
            }

            obj[i].GetComponent<CanvasGroup>().interactable = mode;
            obj[i].GetComponent<CanvasGroup>().blocksRaycasts = mode;
        }
    }

    /// <summary> 取得滑鼠點擊位置 </summary>
    public static void getMousePosition(this GameObject obj)
    {


        Camera objCam;
        // Finds the object named "Main Camera" on every call; GameObject.Find only returns active
        // objects, so that camera must be active in the scene.
        objCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        // A depth of 100 places the point 100 units in front of the camera along its view, so on a
        // perspective camera the result depends on that distance; the object is moved there and
        // nothing is returned.
        obj.transform.position = objCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100f));
    }

    /// <summary> 計算兩個物體之間距離 </summary>
    public static float getDistance(this GameObject obj, GameObject targetObj)
    {
        float distance;
        // The Vector3 positions convert to Vector2, so z is dropped: (0,0,5) and (3,4,0) give 5.
        distance = Vector2.Distance(obj.transform.position, targetObj.transform.position);
        return distance;
    }

    /// <summary> 取得當前物體透明度 </summary>
    public static float getAlpha(this GameObject obj)
    {
        float returnFloat;
        // Needs a CanvasGroup already present, since nothing adds one here; VisibleObj or
        // EnableDrag create it.
        returnFloat = obj.GetComponent<CanvasGroup>().alpha;
        return returnFloat;
    }

    /// <summary> 取得當前物體透明度 </summary>
    public static float getAlpha(this GameObject[] obj)
    {
        // Returns the sum of the alphas, not the average: three fully visible objects give 3, and
        // an empty array gives 0.
        float returnFloat = 0;
        for (int i = 0; i < obj.Length; i++)
        {
            returnFloat += obj[i].GetComponent<CanvasGroup>().alpha;
        }
        return returnFloat;
    }

    /// <summary> 設定物體透明度 </summary>
    public static void setAlpha(this GameObject obj, float alpha)
    {
        // Like getAlpha, this expects an existing CanvasGroup; the value is written as given, with
        // no clamping in this code.
        obj.GetComponent<CanvasGroup>().alpha = alpha;
    }

    /// <summary> 設定物體透明度 </summary>
    public static void setAlpha(this GameObject[] obj, float alpha)
    {
        // Every element gets the same alpha, and each one must already carry a CanvasGroup.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<CanvasGroup>().alpha = alpha;
        }
    }

    /// <summary> 設定Image的透明度 </summary>
    public static void SetRenderAlpha(this GameObject obj, float value)
    {
        // This sets the CanvasRenderer alpha, which multiplies with the Image colour's alpha and
        // is separate from any CanvasGroup alpha.
        obj.GetComponent<Image>().canvasRenderer.SetAlpha(value);
    }


    /// <summary> 箭頭手的動畫 </summary>
    public static void arrowhandAnim(this GameObject obj, GameObject startPosObj, GameObject endPosObj, float time = 1)
    {
        obj.SetActive(true);
        // Snapping to the start first makes each loop run from startPosObj to endPosObj in world
        // space.
        obj.transform.position = startPosObj.transform.position;
        // LoopType.loop jumps back to the start after each pass and keeps repeating until the
        // tween is stopped, for example by HideHand.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop, "time", time ));
    }
    

    /// <summary> 漸現漸隱 </summary>
    public static void FadeTo(this GameObject obj, float startVal, float endVal, float time )
    {
        obj.SetActive(true);
        // Setting the start alpha first makes the fade begin from startVal whatever alpha the
        // renderer had before.
        obj.GetComponent<Image>().canvasRenderer.SetAlpha(startVal);
        // CrossFadeAlpha animates the CanvasRenderer alpha over time seconds; the final true
        // ignores Time.timeScale, so the fade still runs while the game is paused.
        obj.GetComponent<Image>().CrossFadeAlpha(endVal, time, true);
    }

    /// <summary> 漸現漸隱 </summary>
    public static void FadeTo(this GameObject[] obj, float startVal, float endVal, float time)
    {
        // Every element gets the same start alpha, end alpha and duration, so they fade together.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].SetActive(true);
            obj[i].GetComponent<Image>().canvasRenderer.SetAlpha(startVal);
            obj[i].GetComponent<Image>().CrossFadeAlpha(endVal, time, true);
        }
    }

    /// <summary> 移動 </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, GameObject endPosObj, float time)
    {
        obj.SetActive(true);
        // Moves in world space at constant speed from startPosObj's position to endPosObj's
        // position, reading both positions at call time.
        obj.transform.position = startPosObj.transform.position;
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", iTween.EaseType.linear, "time", time));
    }

    /// <summary> 移動來回移動 </summary>
    public static void moveToLoop(this GameObject obj, GameObject startPosObj, GameObject endPosObj, float time)
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // pingPong runs back and forth between the start and end positions until the tween is
        // stopped.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", iTween.EaseType.linear, "time", time, "LoopType",iTween.LoopType.pingPong ));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveToEffect(this GameObject obj, GameObject startPosObj, GameObject endPosObj, iTween.EaseType easeType, float time)
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // The caller picks the ease curve; the start and end are still read as world positions at
        // call time.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", easeType, "time", time));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveToEffect(this GameObject obj, GameObject startPosObj, GameObject endPosObj, iTween.EaseType easeType, float time, GameObject ScriptRef, string onComplete)       // 移動 + 特效緩動 + onComplete
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // When the tween ends, iTween calls the method named onComplete on ScriptRef.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", easeType, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveToEffect(this GameObject obj, GameObject startPosObj, GameObject endPosObj, iTween.EaseType easeType, float time, GameObject ScriptRef, string onComplete, int paramInt)         // 移動 + 特效緩動 + onComplete + oncompleteparams
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // paramInt is passed as the argument to the onComplete method, so that method needs to
        // take an int.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", easeType, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveToEffectHome(this GameObject obj, GameObject startPosObj, GameObject endPosObj, iTween.EaseType easeType, float time, GameObject ScriptRef, string onComplete, int paramInt)         // 移動 + 特效緩動 + onComplete + oncompleteparams
    {
        obj.SetActive(true);
        // MoveFrom makes the object jump to endPosObj's position and animate back to where it
        // stood when this was called; no snap to startPosObj happens first.
        iTween.MoveFrom(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", easeType, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveFromEffect(this GameObject obj, GameObject startPosObj, iTween.EaseType easeType, float time)         //   移動 + 特效緩動
    {
        obj.SetActive(true);
        // MoveFrom starts the object at startPosObj's position and tweens it back to its current
        // position, so the current position is the destination.
        iTween.MoveFrom(obj, iTween.Hash("position", startPosObj.transform.position, "easeType", easeType, "time", time));
    }

    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveFromEffect(this GameObject obj, GameObject startPosObj, iTween.EaseType easeType, float time, GameObject ScriptRef, string onComplete)        // 移動 + 特效緩動 + onComplete
    {
        obj.SetActive(true);
        // Same reverse move as the shorter overload, with the named method called on ScriptRef at
        // the end.
        iTween.MoveFrom(obj, iTween.Hash("position", startPosObj.transform.position, "easeType", easeType, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }
    /// <summary> 移動附特效(不要在這函式裡再加OnComplite) </summary>
    public static void moveFromEffect(this GameObject obj, GameObject startPosObj, iTween.EaseType easeType, float time, GameObject ScriptRef, string onComplete, int paramInt)        // 移動 + 特效緩動 + onComplete + oncompleteparams
    {
        obj.SetActive(true);
        // paramInt is handed to the completion method as its argument.
        iTween.MoveFrom(obj, iTween.Hash("position", startPosObj.transform.position, "easeType", easeType, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary>  移動 + onComplete </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, GameObject endPosObj, float time, GameObject ScriptRef, string onComplete)                                // 移動 + onComplete
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // Linear world-space move with a completion callback by method name on ScriptRef.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", iTween.EaseType.linear, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }

    /// <summary> 移動 +  onComplete + oncompleteparams </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, GameObject endPosObj, float time, GameObject ScriptRef, string onComplete, int paramInt)           // 移動 + onComplete + oncompleteparams
    {
        obj.SetActive(true);
        obj.transform.position = startPosObj.transform.position;
        // Same as the previous overload, and paramInt is passed to the completion method.
        iTween.MoveTo(obj, iTween.Hash("position", endPosObj.transform.position, "easeType", iTween.EaseType.linear, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary> 移動 目標位置(平面用) </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, Vector3 Position, float time) // 移動 目標位置(平面用)
    {
        // Unlike the GameObject-target overloads, the object is not activated here, so an inactive
        // object stays hidden while it moves.
        obj.transform.position = startPosObj.transform.position;
        iTween.MoveTo(obj, iTween.Hash("position", Position, "easeType", iTween.EaseType.linear, "time", time));
    }

    /// <summary> 移動 目標位置(平面用) </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, float addX, float addY, float time)                    // 移動 目標位置新Vector3
    {
        // The offset is added to the start object's position, not to obj's previous position,
        // because obj is snapped there first.
        obj.transform.position = startPosObj.transform.position;
        float moveX = 0;
        float moveY = 0;
        float moveZ = 0;

        // z stays 0 from its initial value, so the target drops to z = 0: a start at (1,2,5) with
        // addX 3 and addY -1 moves toward (4,1,0).
        moveX = obj.transform.position.x + addX;
        moveY = obj.transform.position.y + addY;
        Vector3 pos = new Vector3(moveX, moveY, moveZ);
        iTween.MoveTo(obj, iTween.Hash("position", pos, "easeType", iTween.EaseType.linear, "time", time));
    }

    /// <summary> 移動 目標位置(平面用) </summary>
    public static void moveTo(this GameObject obj, GameObject startPosObj, Vector3 Position, float time, GameObject ScriptRef, string onComplete)                                // 移動 目標位置(平面用)
    {
        // Same fixed-target move as the earlier Vector3 overload, with a completion callback and
        // no activation.
        obj.transform.position = startPosObj.transform.position;
        iTween.MoveTo(obj, iTween.Hash("position", Position, "easeType", iTween.EaseType.linear, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }

    /// <summary> 轉動 到目標角度(立體用) </summary>
    public static void RotateTo(this GameObject obj, GameObject startRotation, GameObject endRotation, float time)                                                             // 轉動 到目標角度(立體用)
    {
        // Snapping to the start rotation first means the turn always begins from startRotation,
        // not from obj's current angle.
        obj.transform.rotation = startRotation.transform.rotation;
        // iTween reads "rotation" as Euler degrees.
        iTween.RotateTo(obj, iTween.Hash("rotation", endRotation.transform.eulerAngles, "time", time));
    }

    /// <summary> 轉動 到目標角度(立體用) </summary>
    public static void RotateTo(this GameObject obj, GameObject startRotation, GameObject endRotation, float time, GameObject ScriptRef, string onComplete)                  // 轉動 到目標角度(立體用) + OnComplete
    {
        // Same snap-then-turn as the first RotateTo, with the named method called on ScriptRef
        // when it finishes.
        obj.transform.rotation = startRotation.transform.rotation;
        iTween.RotateTo(obj, iTween.Hash("rotation", endRotation.transform.eulerAngles, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }

    /// <summary> 轉動 到目標角度(立體用) </summary>
    public static void RotateTo(this GameObject obj, GameObject startRotation, GameObject endRotation, float time, GameObject ScriptRef, string onComplete, int paramInt)    // 轉動 到目標角度(立體用) + OnComplete + oncompleteparams
    {
        obj.transform.rotation = startRotation.transform.rotation;
        // paramInt is passed to the completion method.
        iTween.RotateTo(obj, iTween.Hash("rotation", endRotation.transform.eulerAngles, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary> 轉動 到目標角度(2D用) </summary>
    public static void RotateToZ(this GameObject obj, GameObject startRotation, float endRotation, float time)                                                                   // 轉動 到目標角度(2D用)
    {
        // Copying the whole start rotation first sets x and y to the same angles the tween keeps.
        obj.transform.rotation = startRotation.transform.rotation;
        // x and y keep the start's angles; only z turns.
        iTween.RotateTo(obj, iTween.Hash("rotation", new Vector3(startRotation.transform.eulerAngles.x, startRotation.transform.eulerAngles.y, endRotation), "time", time));
    }

    /// <summary> 設定縮放值 </summary>
    public static void scaleTo(this GameObject obj, float x, float y, float z, float time)
    {
        // No start scale is set, so the scale tweens linearly from whatever local scale the object
        // has now.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "easeType", iTween.EaseType.linear, "time", time));
    }
    /// <summary> 設定縮放值(來回縮放) </summary>
    public static void scaleToLoop(this GameObject obj, float x, float y, float z, float time)
    {
        // pingPong makes the scale swing between the current scale and the target until stopped.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "easeType", iTween.EaseType.linear, "loopType",  iTween.LoopType.pingPong, "time", time));
    }
    public static void scaleTo(this GameObject obj, float x, float y, float z, float time, GameObject ScriptRef, string onComplete)
    {
        // Scales linearly to the target and then calls the method named onComplete on ScriptRef.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "easeType", iTween.EaseType.linear, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef));
    }

    /// <summary> 設定縮放值(附任意變數) </summary>
    public static void scaleTo(this GameObject obj, float x, float y, float z, float time, GameObject ScriptRef, string onComplete, int paramInt)
    {
        // paramInt becomes the argument of the completion method.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "easeType", iTween.EaseType.linear, "time", time, "onComplete", onComplete, "onCompleteTarget", ScriptRef, "oncompleteparams", paramInt));
    }

    /// <summary> 關閉hand 使用範例 TutorialHand.HideHand(); </summary>
    public static void HideHand(this GameObject obj)
    {
        // iTween.Stop ends all tweens on this object, including looping ones from arrowhandAnim or
        // moveToLoop, before it is hidden.
        iTween.Stop(obj);
        obj.SetActive(false);
    }  

    /// <summary> 設定或創建一組不同的陣列 </summary>
    public static int[] GenerateRandArray(this int[] ary, int maxN = 0)
    {
        int value = 0;
        int arrLength = 0;
        // A maxN of 0 means use the whole array, so ary of length 4 is filled with an ordering of
        // 0..3 such as {2,0,3,1}; maxN must not exceed ary.Length.
        if (maxN == 0)
        {
            arrLength = ary.Length;
        }
        else 
        {
            arrLength = maxN;
        }

        // Holds the values not yet drawn, 0 up to arrLength - 1, so each one is used exactly once.
        System.Collections.Generic.List<int> SAry = new System.Collections.Generic.List<int>();
        for (int i = 0; i < arrLength; i++)
        {
            SAry.Add(i);
        }
        for (int i = 0; i < arrLength; i++)
        {
            // Random.Range with ints excludes the upper bound, so the index always falls inside
            // the shrinking list.
            value = Random.Range(0, SAry.Count);
            ary[i] = SAry[value];
            SAry.RemoveAt(value);
        }
        // The same array is filled in place and returned; when maxN is smaller than the length,
        // entries from maxN onward keep their old values.
        return ary;
    }

    /// <summary> 亂數抽出此陣列 </summary>
    public static int[] ShuffleArray(this int[] ary)
    {
        int value = 0;
        int arrLength = ary.Length;
        // Copies the current values so drawing from the list can overwrite ary without losing any;
        // repeated values stay repeated.
        System.Collections.Generic.List<int> SAry = new System.Collections.Generic.List<int>();

        for (int i = 0; i < arrLength; i++)
        {
            SAry.Add(ary[i]);
        }
        for (int j = 0; j < arrLength; j++)
        {
            // A random index into the remaining values is picked, written out and removed, so
            // every original value appears once in the result.
            value = Random.Range(0, SAry.Count);
            ary[j] = SAry[value];
            SAry.RemoveAt(value);
        }
        return ary;
    }

    /// <summary> 動態改變圖片 </summary>
    public static GameObject SetSprite(this GameObject obj, Sprite spr, float ratio = 100 , bool visible = true)
    {
        float sizeX = 0;
        float sizeY = 0;
        obj.GetComponent<Image>().sprite = spr;
        // Sprite bounds are in world units, so the ratio turns them back into UI size: bounds of
        // 2.56 by 1.28 at ratio 100 give a 256 by 128 rect.
        sizeX = spr.bounds.size.x * ratio;
        sizeY = spr.bounds.size.y * ratio;
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, sizeY);
        // Visibility is set last; with the default true, the object is shown after the sprite
        // change.
        obj.SetActive(visible);
        return obj;
    }

    /// <summary> 動態改變圖片 </summary>
    public static GameObject ChangSprite(this GameObject obj, Sprite spr)
    {
        float sizeX = 0;
        float sizeY = 0;
        obj.GetComponent<Image>().sprite = spr;
        // Uses a fixed ratio of 100 and, unlike SetSprite, leaves the object's active state as it
        // is.
        sizeX = spr.bounds.size.x * 100;
        sizeY = spr.bounds.size.y * 100;
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, sizeY);
        return obj;
    }

    /// <summary> 動態改變一群圖片 </summary>
    public static GameObject[] SetSprite(this GameObject[] obj, Sprite spr, float ratio = 100, bool visible = true)
    {
        float sizeX = 0;
        float sizeY = 0;

        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Image>().sprite = spr;
            // Every element gets the same size, since it depends only on the one sprite and ratio.
            sizeX = spr.bounds.size.x * ratio;
            sizeY = spr.bounds.size.y * ratio;
            obj[i].GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, sizeY);
            obj[i].SetActive(visible);
        }
        return obj;
    }

    /// <summary> 取得當前圖片Sprint </summary>
    public static Sprite GetSprite(this GameObject obj)
    {
        return obj.GetComponent<Image>().sprite;
    }

    /// <summary> 將數值依比例轉換至0到1之間 </summary>
    public static float SetRange(this GameObject obj, float Value, float orgStartLimit, float orgEndLimit)
    {
        // Linear map into 0..1 with no clamping: 5 in 0..10 gives 0.5 and 15 gives 1.5; equal
        // limits divide by zero.
        return (Value - orgStartLimit) / (orgEndLimit - orgStartLimit);
    }

    /// <summary> 將數值依比例取得想必範圍 </summary>
    public static float SetRange(this GameObject obj, float Value, float orgStartLimit, float orgEndLimit, float newStartLimit, float newEndLimit)
    {
        // Maps Value from one range onto another: 5 in 0..10 onto 100..200 gives 100 + 5 * 100 /
        // 10 = 150; the result is not clamped.
        return newStartLimit + ((Value - orgStartLimit) * (newEndLimit - newStartLimit) / (orgEndLimit - orgStartLimit));
    }

    /// <summary> 取得物件的縮放值 </summary>
    public static Vector3 GetScale(this GameObject obj)
    {
        return obj.transform.localScale;
    }
  
    /// <summary> 取得物件的縮放值 </summary>
    public static Vector3 GetScale(this GameObject[] obj)
    {
        // Starts at zero and adds each local scale, so the result is a per-axis sum: two objects
        // at scale 1 give (2,2,2).
        Vector3 vec3 = Vector3.zero;
        for (int i = 0; i < obj.Length; i++)
        {
            vec3 = new Vector3(vec3.x + obj[i].transform.localScale.x, vec3.y + obj[i].transform.localScale.y, vec3.z + obj[i].transform.localScale.z);
        }
        return vec3;
    }

    /// <summary> 設定物件的縮放值 </summary>
    public static void SetScale(this GameObject obj, float scaleValue)
    {
        // Applies one value to all three axes of the local scale.
        obj.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
    }

    /// <summary> 設定物件的縮放值 </summary>
    public static void SetScale(this GameObject obj, float scaleValueX, float scaleValueY, float scaleValueZ)
    {
        obj.transform.localScale = new Vector3(scaleValueX, scaleValueY, scaleValueZ);
    }

    /// <summary> 設定物件的縮放值 </summary>
    public static void SetScale(this GameObject obj, GameObject targetObj)
    {
        obj.transform.localScale = targetObj.transform.localScale;
    }

    /// <summary> 設定物件的旋轉值 </summary>
    public static void SetRotation(this GameObject obj, float rotValueX, float rotValueY, float rotValueZ)
    {
        // The angles are in degrees and set a world rotation, not a local one.
        obj.transform.rotation = Quaternion.Euler(new Vector3(rotValueX, rotValueY, rotValueZ));
    }

    /// <summary> 設定物件的旋轉值 </summary>
    public static void SetRotation(this GameObject obj, GameObject targetObj)
    {
        obj.transform.rotation = targetObj.transform.rotation;
    }

    /// <summary> 設定物件的位置 </summary>
    public static void SetPosition(this GameObject obj, Vector3 Pos)
    {
        obj.transform.position = Pos;
    }

    /// <summary> 設定物件的位置 </summary>
    public static void SetPosition(this GameObject obj, GameObject targetObj)
    {
        obj.transform.position = targetObj.transform.position;
    }

    /// <summary> 設定物件的位置 </summary>
    public static void SetPosition(this GameObject obj, float posX, float posY, float posZ)
    {
        obj.transform.position = new Vector3(posX, posY, posZ);
    }

    /// <summary> 設定物件的LocalPosition </summary>
    public static void SetLocalPosition(this GameObject obj, Vector3 Pos)
    {
        obj.transform.localPosition = Pos;
    }

    /// <summary> 設定物件的LocalPosition </summary>
    public static void SetLocalPosition(this GameObject obj, float posX, float posY, float posZ)
    {
        obj.transform.localPosition = new Vector3(posX, posY, posZ);
    }

    /// <summary> 設定物件的LocalPosition </summary>
    public static void SetLocalPosition(this GameObject obj, GameObject targetObj)
    {
        obj.transform.localPosition = targetObj.transform.localPosition;
    }

    /// <summary> 取得物件的LocalPosition </summary>
    public static Vector3 GetLocalPosition(this GameObject obj)
    {
        return obj.transform.localPosition;
    }

    /// <summary> 取得物件的Position </summary>
    public static Vector3 GetPosition(this GameObject obj)
    {
        return obj.transform.position;
    }


    /// <summary> 設定物件的位置(新參考物件的位置轉移)  </summary>
    public static void SetPositionAndVisible(this GameObject obj, GameObject targetObj, bool visible = true)
    {
        // Moves obj to targetObj's world position before setting its active state.
        obj.transform.position =  targetObj.transform.position;
        obj.SetActive(visible);
        // The drag flags are set on targetObj, not on obj, which also gives targetObj a
        // CanvasGroup if it lacks one.
        EnableDrag(targetObj, true);
    }


    /// <summary> 彈出效果 </summary>
    public static void popUp(this GameObject obj, float StartScale, float endScale, float time)  // 彈出放大
    {
        obj.SetActive(true);
        // Starting from a uniform scale means the pop always begins from StartScale on every axis.
        obj.transform.localScale = new Vector3(StartScale, StartScale, StartScale) ;
        // The spring ease lets the scale overshoot and settle back at endScale.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(endScale, endScale, endScale), "easeType", iTween.EaseType.spring, "time", time));
    }

    /// <summary> 彈出放大 + onComplete</summary>
    public static void popUp(this GameObject obj, float StartScale, float endScale, float time, GameObject ScriptRef, string onComplete)  // 彈出放大 + onComplete
    {
        obj.SetActive(true);
        obj.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        // When the pop finishes, iTween calls the method named onComplete on ScriptRef.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(endScale, endScale, endScale), "easeType", iTween.EaseType.spring, "time", time, "oncompletetarget", ScriptRef, "oncomplete", onComplete));
    }

    /// <summary> 彈出放大 + onComplete + 附任意變數</summary>
    public static void popUp(this GameObject obj, float StartScale, float endScale, float time, GameObject ScriptRef, string onComplete, int paramInt )  // 彈出放大 + onComplete + 附任意變數
    {
        obj.SetActive(true);
        obj.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        // paramInt is passed as the completion method's argument.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(endScale, endScale, endScale), "easeType", iTween.EaseType.spring, "time", time, "oncompletetarget", ScriptRef, "oncomplete", onComplete, "oncompleteparams", paramInt));
    }

    /// <summary> 顯示放大條跟蠍子 </summary>
    public static void DreamShow(this GameObject obj)
    {
        obj.SetActive(true);
        // Only the x scale is kept as the target, so the object grows back to a uniform scale on
        // all axes.
        float orgScale = obj.transform.localScale.x;
        // Zeroing first makes the object appear to grow from nothing over 1 second with
        // easeOutBack's overshoot.
        obj.transform.localScale = Vector3.zero;
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(orgScale, orgScale, orgScale), "easeType", iTween.EaseType.easeOutBack, "time", 1f));
    }

    /// <summary> 關閉放大條跟蠍子 </summary>
    public static void DreamHide(this GameObject obj)
    {
        obj.SetActive(true);
        obj.transform.localScale = obj.transform.localScale;
        // Shrinks to zero over 1 second with easeInBack; the object stays active at zero scale
        // afterwards.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(0, 0, 0), "easeType", iTween.EaseType.easeInBack, "time", 1f));
    }

    /// <summary> 取得群體裡的子物件 </summary>
    public static void getObjectsFromGroup(this GameObject[] obj, GameObject objGroup)
    {
        // Children are read in sibling order into obj starting at index 0, so the array needs at
        // least childCount slots.
        for (int i = 0; i < objGroup.transform.childCount; i++)
        {
            obj[i] = objGroup.transform.GetChild(i).gameObject;
        }
    }

    /// <summary> 取得群體裡的子物件 </summary>
    public static void getObjectsFromGroup(this GameObject obj, GameObject[] objArr)
    {
        // Same fill as the other overload, with the group as the receiver and the array as the
        // argument.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            objArr[i] = obj.transform.GetChild(i).gameObject;
        }
    }

    /// <summary> 取得群體的陣列長度 </summary>
    public static int Length(this GameObject obj)
    {
        // Returns the number of direct children, not the number of descendants.
        return obj.transform.childCount;
    }

    /// <summary> 動畫Play並開啟Animation,可以確保只有Play特定State的動畫 </summary>
    public static void Play(this GameObject obj, string StateName, bool Visible = true)
    {
        obj.SetActive(Visible);
        // A disabled Animator does not evaluate, so it is enabled before Play is called.
        obj.GetComponent<Animator>().enabled = true;
        // Layer 0 at normalized time 0 restarts the named state from its beginning even if it was
        // already playing.
        obj.GetComponent<Animator>().Play(StateName, 0, 0);
    }

    /// <summary> 開啟或關閉動畫</summary>
    public static void EnableAnimation(this GameObject obj, bool mode = true)
    {
        // Disabling the Animator freezes the object in its current pose until it is enabled again.
        obj.GetComponent<Animator>().enabled = mode;
    }

    /// <summary> 開啟或關閉動畫</summary>
    public static void EnableAnimation(this GameObject[] obj, bool mode = true)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Animator>().enabled = mode;
        }
    }

    /// <summary> 是否碰撞 </summary>
    public static bool CheckHit(this GameObject obj, GameObject targetObj, float maxX, float maxY)
    {
        float objPosX = obj.transform.position.x;
        float targetObjPosX = targetObj.transform.position.x;
        float objPosY = obj.transform.position.y;
        float targetObjPosY = targetObj.transform.position.y;

        // Compares the gap on each axis separately, an axis-aligned box test that ignores z.
        float RangeX = Mathf.Abs(targetObjPosX - objPosX);
        float RangeY = Mathf.Abs(targetObjPosY - objPosY);
        
        // Both gaps must be strictly below their limits: with obj at (0,0), target at (3,1), maxX
        // 5 and maxY 1, RangeY equals 1 and the result is false.
        if (RangeX < maxX && RangeY < maxY)
        {
            return true;
        }

        return false;
    }

    /// <summary> 設定UI中心點 </summary>
    public static void SetPivot(this GameObject obj, GameObject targetObj)
    {
        obj.GetComponent<RectTransform>().pivot = targetObj.GetComponent<RectTransform>().pivot;
    }

    /// <summary> 設定Image的顏色 </summary>
    public static void SetColor(this GameObject obj, Color targetColor)
    {
        obj.GetComponent<Image>().color = targetColor;
    }

    /// <summary> 設定啟動 </summary>
    public static void Active(this GameObject obj, bool mode = false)
    {
        // The default is false, so calling Active() with no argument hides the object.
        obj.SetActive(mode);
    }

    /// <summary> 設定啟動 </summary>
    public static void Active(this GameObject[] obj, bool mode = false)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            // Null entries are skipped, so an array with empty slots can still be toggled.
            if(obj[i] != null)
            obj[i].SetActive(mode);
        }
    }

    /// <summary> 重設物件位置 </summary>
    public static void resetObjPos(this GameObject obj, Vector3 Position, bool HideAfterAnim = false)  // 重設物件位置
    {
        if (HideAfterAnim)
        {
            // Tweens from the current position to Position over 0.3 seconds, and this branch does
            // not hide the object.
            moveTo(obj, obj, Position, 0.3f);
        }
        else
        {
            moveTo(obj, obj, Position, 0.3f);
        }
    }

    /// <summary> 陣列內容全數改變 </summary>
    public static void BoolControl(this bool[] obj, bool mode)
    {
        // Overwrites every element with the same value; an empty array is left as it is.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i] = mode;
        }
    }

    /// <summary> 檢查啟動紀錄 </summary>
    public static bool[] CheckLevels(this bool[] obj, string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            // Only the character '0' means false; any other character, such as '1' or 'x', means
            // true, so "101" gives true, false, true.
            if (str[i] == '0')
            {
                obj[i] = false;
            }
            else {
                obj[i] = true;
            }
        }
        // Elements past the end of str keep their old values, and str needs to be no longer than
        // obj.
        return obj;
    }

    /// <summary> 是否為數字名稱 </summary>
    public static bool NameCheck(this GameObject obj)
    {
        string Name = obj.name;
        int outValue;
        // Standard int parsing allows an optional sign, so "12" and "-3" pass while "a1" and "1.5"
        // fail.
        if (int.TryParse(Name, out outValue))
        {
            return true;
        }
        return false;
    }

    /// <summary> 值的持續更新 </summary>
    public static void ValueUpdate(this GameObject obj, float fromValue, float toValue, float time, GameObject ScriptRef, string onUpdate , string onComplete)
    {
        // iTween calls the onUpdate method on ScriptRef each frame with the current float as it
        // moves linearly from fromValue to toValue, then calls onComplete.
        iTween.ValueTo(obj, iTween.Hash("from", fromValue, "to", toValue, "time", time, "onupdatetarget", ScriptRef,  "onupdate", onUpdate, "easetype", iTween.EaseType.linear, "oncompletetarget", ScriptRef, "oncomplete", onComplete));
    }

    /// <summary> 值的持續更新 </summary>
    public static void ValueUpdate(this GameObject obj, float fromValue, float toValue, float time, GameObject ScriptRef, string onUpdate)
    {
        // Same linear value tween without a completion callback; the tween lives on obj, so
        // stopping obj's tweens ends it.
        iTween.ValueTo(obj, iTween.Hash("from", fromValue, "to", toValue, "time", time, "onupdatetarget", ScriptRef, "onupdate", onUpdate, "easetype", iTween.EaseType.linear));
    }

    /// <summary> 固定偏移量 </summary>
    public static void ObjectOffset(this GameObject obj, float x = 0, float y = 0)
    {
        // Shifts the world position by x and y and leaves z as it was: (1,1,5) offset by (2,-1)
        // becomes (3,0,5).
        Vector3 pos = GetPosition(obj);
        pos.x += x;//offset
        pos.y += y;
        SetPosition(obj, pos);
    }

    /// <summary> 設定物件Fill值 </summary>
    public static void FillValue(this GameObject obj, float fillValue = 1)
    {
        // fillAmount is only visible when the Image type is Filled; Unity clamps the value to
        // 0..1.
        obj.GetComponent<Image>().fillAmount = fillValue;
    }
    
    /// <summary> 將物件放在粒子特效上 </summary>
    public static void PlayRewardParticle(this GameObject obj)
    {
        GameObject objRewardParticle;
        ParticleSystem objRewardParticleSystem;
        // Both lookups need an active object named "Reward Particle" with a ParticleSystem on it.
        objRewardParticle = GameObject.Find("Reward Particle");
        objRewardParticleSystem = GameObject.Find("Reward Particle").GetComponent<ParticleSystem>();
        // The particle object is moved to obj's world position before playing, so the effect
        // appears at obj.
        objRewardParticle.SetPosition(obj);
        objRewardParticleSystem.Play();
    }

    /// <summary> 設定物件Fill值 </summary>
    public static void SetFill(this GameObject obj, float fillValue)
    {
        obj.GetComponent<Image>().fillAmount = fillValue;
    }

    /// <summary> 取得物件Fill值 </summary>
    public static float GetFill(this GameObject obj)
    {
        // Returns the Image fill amount, which is kept in 0..1.
        return obj.GetComponent<Image>().fillAmount;
    }

    /// <summary> 取得Image的顏色 </summary>
    public static Color GetColor(this GameObject obj)
    {
        return obj.GetComponent<Image>().color;
    }
}
