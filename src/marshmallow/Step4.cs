/*
 * Runs a mixing step: the player holds the bowl over one of two mixers until a 16-second progress
 * bar fills. Start connects drag callbacks from MySpriteDrag, hover callbacks from the bowl's
 * PourLogic and the mixers' MixLogic, and copies the chosen color to Step5 and Step9. While the
 * bowl hovers a mixer, Update advances one shared timer, and that mixer's Mix method swaps in
 * mixture sprites and lights a star at 25%, 50% and 75%. Leaving early shakes the bowl and plays
 * failure sounds; if the mixer then tweens back short of full progress, ResetGame restores the
 * starting state. At 100% StepEnd slides the mixers off before the base step end runs.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;


namespace marshmallow
{
    /// <summary>
    /// Both mixers share one timer, one progress value and one finish flag; the first hover on
    /// either mixer moves the other one out of view.
    /// </summary>
    public class Step4 : StepBase
    {
        /// <summary>
        /// Bowl carrying PourLogic (the hover source), Container (which receives the mixture
        /// sprites) and a child named color holding the base color sprite.
        /// </summary>
        public GameObject bowl;
        /// <summary>
        /// Hand mixer; its GameObject name must be NormalBlender, because every callback switches
        /// on the name, not on this reference.
        /// </summary>
        public GameObject normalBlender;
        /// <summary>
        /// Electric mixer; its name must be ElecBlender for the switches, and it needs a child
        /// named mixer whose AnimationHelp plays the mixing frames.
        /// </summary>
        public GameObject elecBlender;
        /// <summary>
        /// Object carrying the UI Slider and the Star1 to Star3 children; StepEnd destroys it once
        /// mixing succeeds.
        /// </summary>
        public GameObject progressSlider;

        /// <summary>
        /// Shown when a mix is aborted by hovering out, and hidden again by ResetGame.
        /// </summary>
        public GameObject pang;
        /// <summary>
        /// Never reset, not even by ResetGame, so the voice line in OnBeginDragActionFood plays
        /// only once for the life of this step.
        /// </summary>
        int    m_ClickCount=0;
        /// <summary>
        /// Set on success or when the failure shake ends; while it is true, BlenderProgress and
        /// both Mix methods return at once.
        /// </summary>
        bool m_isBlenderFinish = false; //搅拌必须的标识位
        /// <summary>
        /// True while time should accumulate; set by OnBowlHover and the Mix methods, cleared on
        /// hover-out, tween-back and ResetGame.
        /// </summary>
        bool m_isOnBlenderMix = false;  //搅拌是否可用标识位
        /// <summary>
        /// False until the first hover. That first hover only shows the bar and removes the other
        /// mixer; stage handling starts on the next call.
        /// </summary>
        bool m_isBlenderTrigger = false;//开始搅拌的第一个标识位
        /// <summary>
        /// Stage flags for the hand mixer. Step0 is set only once progress passes 0.11; each of the
        /// others is set when its stage runs.
        /// </summary>
        bool m_isBlenderStep0 = false;  //搅拌进度第一次标识位
        bool m_isBlenderStep1 = false;  //搅拌进度第二次标识位
        bool m_isBlenderStep2 = false;  //搅拌进度第三次标识位
        bool m_isBlenderStep3 = false;  //搅拌进度第四次标识位
        /// <summary>
        /// A separate set of stage flags for the electric mixer; ResetGame clears both sets
        /// together.
        /// </summary>
        bool m_isEletricStep0 = false;  //搅拌进度第一次标识位
        bool m_isEletricStep1 = false;  //搅拌进度第二次标识位
        bool m_isEletricStep2 = false;  //搅拌进度第三次标识位
        bool m_isEletricStep3 = false;  //搅拌进度第四次标识位
        /// <summary>
        /// Guards the electric mixer animation so SetAnimationList and PlayAnimation run only on
        /// the first stage call after each stop.
        /// </summary>
        bool m_isMixing = false;
        bool m_isShowShadow = true;
        /// <summary>
        /// Timer divided by total time, clamped to 1. It is computed before the timer grows, so it
        /// lags the timer by one frame.
        /// </summary>
        float m_BlenderProcess = 0.0f;  //搅拌进度
        float m_BlenderTimer = 0.0f;    //搅拌计时器
        /// <summary>
        /// Seconds of hover needed: 4 s reaches 0.25, 8 s reaches 0.5, 12 s reaches 0.75 and 16 s
        /// completes the mix.
        /// </summary>
        float m_BlenderTotalTime = 16.0f;//搅拌总时间
        /// <summary>
        /// Time since m_mixFood was last mirrored; after 0.2 s or more it resets, so the sprite
        /// flips roughly five times per second.
        /// </summary>
        float m_mixPicTimer = 0f;       //混合图片计时器
        float m_mixPicTotalTime = 0.2f;
        string m_Blender1SpriteStr = "4MarshmallowWands/5/blender2.png";  //搅拌机1图片
        string m_Blender1BowlSpriteStr = "4MarshmallowWands/5/blender2_1.png";  //搅拌机1指针图片
        string m_ElecBlenderSpriteStr = "4MarshmallowWands/5/mixer1.png"; //搅拌机2图片
        /// <summary>
        /// A path prefix, not a single file, handed to AnimationHelp.SetAnimationList for the
        /// electric mixer frames.
        /// </summary>
        string m_ElecBlenderBowlSpriteStrList = "4MarshmallowWands/5/mixerbowl"; //搅拌机2指针图片
        GameObject m_normalparticle;//搅拌机1粒子特效
        GameObject m_elecparticle;//搅拌机2粒子特效
        /// <summary>
        /// Set to the particle child of whichever mixer is hovered first.
        /// </summary>
        GameObject m_particle;//当前的粒子特效
        GameObject m_mixer; //搅拌缸指针物体
        GameObject m_sliderStar1;//进度条
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;
        /// <summary>
        /// The latest sprite added to the bowl's Container. It is replaced at each stage and in
        /// ResetGame, and BlenderProgress mirrors it.
        /// </summary>
        GameObject m_mixFood;//混合食物
        GameObject m_color;//底色
        /// <summary>
        /// Index appended to sprite paths: for example, 2 gives color2.png and mixture2_1.png to
        /// mixture2_4.png. Start copies it to Step5 and Step9 once, so a later change is not passed
        /// on.
        /// </summary>
        public int seletColor = 0; //前景被选中的颜色值
        /// <summary>
        /// Hidden when the first mixture sprite appears, and shown again by ResetGame.
        /// </summary>
        public GameObject mixture;
        // Use this for initialization
        void Start()
        {
            // Step5 and Step9 must already exist as siblings under the same parent; if Find
            // returns null, the GetComponent call throws here.
            transform.parent.Find("Step5").GetComponent<Step5>().seletMix=seletColor;
            transform.parent.Find("Step9").GetComponent<Step9>().colorIndex=seletColor;
            if (normalBlender)//判断搅拌机1是否为空
            {
                // Both mixers share these handlers, which tell them apart by GameObject name.
                normalBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;//添加开始拖拽事件
                normalBlender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;//添加拖拽结束事件
                normalBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;//添加松开时回归位置事件
                // MixLogic reports the bowl leaving this mixer, which drives the abort path in
                // OnBowlHoverOut.
                normalBlender.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut;
                m_normalparticle = normalBlender.transform.Find("CreamBit").gameObject;//获得子物体粒子1
            }
            if (elecBlender)//判断搅拌机2是否为空，参考搅拌机1
            {
                elecBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                elecBlender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                elecBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                elecBlender.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut;
                // The electric hover-out, tween-back and StepEnd code use m_mixer without a null
                // check, so this child must exist whenever elecBlender is set.
                m_mixer = elecBlender.transform.Find("mixer").gameObject;//找得子物体的搅拌指针
                m_elecparticle = elecBlender.transform.Find("CreamBit").gameObject;//获得子物体粒子2
            }
            if (progressSlider != null && progressSlider.GetComponent<Slider>())//判断进度条是否为空
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;//获得子物体进度条1
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;//获得子物体进度条2
                m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;//获得子物体进度条3
                m_sliderStar1.SetActive(false);                                  //设置为不显示
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                // The bar stays empty and its stars hidden until the first hover, which also zeros
                // the value and makes the bar visible.
                progressSlider.GetComponent<Slider>().normalizedValue = 0f;     //设置进度条初始进度
            }
            if (bowl)
            {
                // The bowl's hover event passes the mixer it is over; OnBowlHover ignores any
                // other name.
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
                m_color = bowl.transform.Find("color").gameObject;//获得子物体底色
                m_color.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/color" + seletColor + ".png";//设置底色为
            }
            // Moves the game to step 5 when the next button fires.
            _nextButtonClick += nextButtonClick;//下一步按钮
            Movein(normalBlender, 0.800f, 10f, Vector3.zero); //动画
            Movein(elecBlender, 0.800f, -10f, Vector3.zero);//动画
            bowl.SetActive(true);
        }

        /// <summary>
        /// 每帧更新搅拌进度
        /// </summary>
        void Update()
        {
            BlenderProgress();
        }
        /// <summary>
        /// 拖拽食物前
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            // The switch treats both mixers the same: whichever is dragged first plays the voice
            // line, and the count then blocks it for good.
            base.OnBeginDragActionFood(spriteDrag);//在承载类中设置层级
            switch (spriteDrag.gameObject.name)//判断搅拌机
            {
                case "NormalBlender":
                    if (m_ClickCount == 0)//首次拖拽
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_Em_I_konw_what_I_want, 1f, 0);//播放语音
                        m_ClickCount++;//设置
                    }
                    break;
                case "ElecBlender":
                    if (m_ClickCount == 0)//参考搅拌机1
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_Em_I_konw_what_I_want, 1f, 0);
                        m_ClickCount++;
                    }
                    break;
            }

        }


		/// <summary>
		/// 拖拽结束，没放到容器里面
		/// </summary>
		protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag) {
			base.OnTweenBackActionFood(spriteDrag);
			// Runs when a dragged mixer returns to its spot. Below full progress the whole mix
			// restarts, which also undoes the finish lock and the pang set by the failure shake.
			switch (spriteDrag.gameObject.name) {
			case "NormalBlender":
				// Example: returning after 12 s of 16 gives progress 0.75, so ResetGame clears
				// stars, timer and sprites. At 1 the finished state is kept.
				if (m_BlenderProcess < 1) {
					print("重置游戏");
					ResetGame();
				}
				// Cleared in either case so Update stops adding time.
				m_isOnBlenderMix = false;
				if (!String.IsNullOrEmpty(m_Blender1SpriteStr)) {
					normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
				}
				break;
			case "ElecBlender":
				if (m_BlenderProcess < 1) {
					print("重置游戏");
					ResetGame();
				}
				m_isOnBlenderMix = false;
				// Stops the frame animation and clears m_isMixing so the next electric stage call
				// starts it again.
				m_mixer.GetComponent<AnimationHelp>().StopAnimation(true);
				m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
				m_isMixing = false;
				break;
			}
		}


        /// <summary>
        /// 搅拌过程
        /// </summary>
        void BlenderProgress()
        {
            // 搅拌完成直接返回
            if (m_isBlenderFinish)
            {
                return;
            }
            // 如果开始搅拌，进度条进度增加
            if (m_isOnBlenderMix)
            {
                // Example: a timer of 6 s gives 6 / 16 = 0.375; any timer of 16 s or more gives 1.
                m_BlenderProcess = m_BlenderTimer / m_BlenderTotalTime >= 1 ? 1 : m_BlenderTimer / m_BlenderTotalTime;//进度条
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BlenderProcess;//更新进度条
                }
                // Each interval the current mixture sprite is mirrored by negating its x scale, so
                // it switches between facing left and facing right.
                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                    if (m_mixFood != null)
                    {
                        m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                    }
                }
                // Both timers grow after progress is read, so this frame's time shows up in the
                // progress on the next frame.
                m_mixPicTimer += Time.deltaTime;
                m_BlenderTimer += Time.deltaTime;//计时器累加

            }
        }
        // 碗子容器回归到原处，重置搅拌机1图片
        private void NormalBlenderHoverOut()
        {
            // Only restores the plain sprite; the abort handling is in OnBowlHoverOut.
            if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
            {
                normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
            }
        }
        // 碗子容器回归到原处，重置搅拌机2图片
        private void ElecBlenderHoverOut()
        {
            m_mixer.GetComponent<AnimationHelp>().StopAnimation(true);
            m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
            
            m_isMixing = false;
        }
        // 碗子容器是否放在搅拌机上面 判断搅拌机名字选择方法和颜色
        private void OnBowlHover(GameObject go)
        {
            //判断被添加脚本的物体名字确定触发  什么事件。 名字判定
            switch (go.name)
            {
                // m_isOnBlenderMix is set before the Mix call, so even the first hover, which only
                // prepares the bar, starts the timer.
                case "NormalBlender":
                    m_isOnBlenderMix = true;//设置搅拌机可用
                    NormalBlenderMix();
                    break;
                case "ElecBlender":
                    m_isOnBlenderMix = true;//设置搅拌机可用
                    ElecBlenderMix();
                    break;
                default:

                    break;
            }
        }
        /// <summary>
        /// Called when the bowl leaves a mixer. The sprite is always reset; if mixing was active,
        /// the leave counts as an abort.
        /// </summary>
        private void OnBowlHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "NormalBlender":
                   NormalBlenderHoverOut();//设置搅拌机1回归
                    // Only an active mix fails. A hover-out after completion or after an earlier
                    // abort only resets the sprite.
                    if (m_isOnBlenderMix)//播放失败声音
                    {
                        m_isOnBlenderMix = false;
                        // The 0.1 s shake ends by completing any remaining bowl tweens, setting
                        // m_isBlenderFinish to lock progress, showing pang, restoring scale and
                        // sending the mixer home. ResetGame later clears the lock.
                        bowl.transform.DOShakeScale(0.1f, 0.6f, 1, 90, true).OnComplete(
	                    () => {
	                    bowl.transform.DOKill(true);
	                    m_isBlenderFinish = true;
	                    pang.SetActive(true);
	                    bowl.transform.localScale = Vector3.one;
	                    normalBlender.GetComponent<MySpriteDrag>().BackPosition();
	                    
                    });
                        // Failure audio starts at once and runs alongside the shake.
                        StartCoroutine(FailureVolume());
                    }
                   
                    break;
                case "ElecBlender":
                   ElecBlenderHoverOut();//设置搅拌机2回归
                   // Same abort sequence as the hand mixer, but it returns the electric mixer
                   // instead.
                   if (m_isOnBlenderMix)//播放失败声音
                   {
                       m_isOnBlenderMix = false;
                       bowl.transform.DOShakeScale(0.1f, 0.6f, 1, 90, true).OnComplete(
                       () => {
                           bowl.transform.DOKill(true);
                           m_isBlenderFinish = true;
                           pang.SetActive(true);
                           bowl.transform.localScale = Vector3.one;
                           elecBlender.GetComponent<MySpriteDrag>().BackPosition();
                          
                       });
                       StartCoroutine(FailureVolume());
                   }
                    break;
                default:

                    break;
            }
        }



        /// <summary>
        /// 搅拌失败声音
        /// </summary>
        IEnumerator FailureVolume()
        {

            // Both voice lines are stopped first so the retry line does not overlap itself or the
            // stirring hint.
            AudioManager.Instance.StopSoundEffect ( SoundConfig.Vo_keep_stirring_until_its_even ) ;
            AudioManager.Instance.StopSoundEffect ( SoundConfig.Vo_oops_lets_try_again ) ;

            AudioManager.Instance.PlaySoundEffect ( SoundConfig.Vo_oops_lets_try_again , 1, 0 ) ;
            AudioManager.Instance.PlaySoundEffect ( SoundConfig.Sound_liquid_hit , 1 , 0 ) ;            
            AudioManager.Instance.PlaySoundEffect ( SoundConfig.Sound_Failure , 1 , 0 ) ;
            // Stops the looping mixing music that the Mix methods start.
            AudioManager.Instance.StopMusicByPath ( SoundConfig.Sound_liquid_mix ) ;

            // The wait is the last statement, so nothing runs after it.
            yield return new WaitForSeconds(0.3f);
        }
       
        /// <summary>
        /// 搅拌机1方法
        /// </summary>
        void NormalBlenderMix()
        {
            // Returns here for a completed or aborted mix until ResetGame clears the flag.
            if (m_isBlenderFinish)//如果已经搅拌完毕直接跳过
            {
                return;
            }
            Sequence s = DOTween.Sequence();//设置动画队列
            // First hover only: it prepares the bar and removes the electric mixer, and no stage
            // is applied in this call.
            if (!m_isBlenderTrigger)//设置第一次搅拌使用标识
            {
                m_isBlenderTrigger = true;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())//判断进度条，搅拌
                {
                    progressSlider.GetComponent<Slider>().value = 0f;
                    progressSlider.SetActive(true);
                }
                if (elecBlender)//进入第一次搅拌，另一个搅拌机消失
                {
                    Moveout(elecBlender, 0.800f, true, -10f);
                }
                m_particle = m_normalparticle;//获得粒子

            }
            else//开始搅拌
                {

                // Switches to the mixer-in-bowl sprite on each call; NormalBlenderHoverOut and the
                // tween-back restore the plain sprite.
                if (!String.IsNullOrEmpty(m_Blender1BowlSpriteStr))//更换图片
                    {
                        normalBlender.GetComponent<DynamicAsset>().url = m_Blender1BowlSpriteStr;
                    }
                // Called on every stage pass with looping on; the finish branch and FailureVolume
                // stop it by path.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix, 1, true, false);//播放搅拌声音
                // Checked before the stages, so once progress is 1 no further star or sprite is
                // added in that call.
                if (m_BlenderProcess >= 1)//进度条到达1，搅拌结束
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);//停止搅拌声音
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding, 1, 0);//播放结束声音
                    m_isBlenderFinish = true;//搅拌结束标识位
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.foodcoloring10g);//菜单栏添加结束标签
                    }
                    StepEnd();//执行结束方法
                    return;
                }
                // Stages are tested from the top down with upper bounds, so one call applies at
                // most one stage. A stage whose range is passed between two calls never runs:
                // progress 0.45 and then 0.8 lights Star3 but not Star2.
                if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3)//搅拌进度到达0.750
                {
                    if (m_sliderStar3 != null)//进度条出现第三个星星状物体
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);//播放搅拌进度声音
                        m_sliderStar3.SetActive(true);
                        // The loaded Start prefab is instantiated under the star, centered on it
                        // and played on the Pop layer; each stage that fires adds one.
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar3.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    // The _1 to _4 suffixes follow the four stages, and seletColor picks the color
                    // set.
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_4.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    // Each stage calls PourFood on the Container before AddFood and then replaces
                    // m_mixFood, so the flip timer mirrors the newest sprite.
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isBlenderStep3 = true;
                }
                if (m_BlenderProcess >= 0.5f && m_BlenderProcess < 0.75f && !m_isBlenderStep2)//搅拌进度到达0.500
                {
                    if (m_sliderStar2 != null)//进度条出现第二个星星状物体
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);//播放搅拌进度声音
                        m_sliderStar2.SetActive(true);
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar2.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_3.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isBlenderStep2 = true;
                }
                if (m_BlenderProcess >= 0.25f && m_BlenderProcess < 0.5f && !m_isBlenderStep1)//搅拌进度到达0.250
                {
                    if (m_sliderStar1 != null)//进度条出现第一个星星状物体
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);//播放搅拌进度声音
                        m_sliderStar1.SetActive(true);
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar1.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_2.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isBlenderStep1 = true;
                }
                // Between 0 and 0.11 the flag stays false, so every call adds the _1 sprite again
                // and hides mixture and color. The first call past 0.11 plays the hint, adds the
                // sprite one last time and sets the flag.
                if (m_BlenderProcess < 0.25f && m_BlenderProcess > 0 && !m_isBlenderStep0)//搅拌进度到达0.0000
                {
                    if (m_BlenderProcess > 0.110)//进度超过0.11时播放提示音
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_even, 1, 0);
                        m_isBlenderStep0 = true;
                    }
                    mixture.SetActive(false);
                    m_color.SetActive(false);
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_1.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(0, 0, 0), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                }
                // Set again so the timer keeps running after each stage call.
                m_isOnBlenderMix = true;//搅拌状态

            }
        }
        /// <summary>
        /// 搅拌机2方法，参考搅拌机1
        /// </summary>
        void ElecBlenderMix()
        {
            // Follows the same steps as NormalBlenderMix with the m_isEletricStep flags, but uses
            // the mixer frame animation instead of a sprite swap.
            if (m_isBlenderFinish)
            {
                return;
            }
            Sequence s = DOTween.Sequence();
            if (!m_isBlenderTrigger)
            {
                m_isBlenderTrigger = true;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().value = 0f;
                    progressSlider.SetActive(true);
                }
                if (normalBlender)
                {
                    Moveout(normalBlender, 0.800f, true, -10f);
                }
                m_particle = m_elecparticle;

            }
            else
            {
                // Keeps the animation from restarting on every call while it is already playing.
                if (!m_isMixing)
                {
                    m_isMixing = true;
                    m_mixer.GetComponent<AnimationHelp>().SetAnimationList(m_ElecBlenderBowlSpriteStrList, 1, 3, true);
                    m_mixer.GetComponent<AnimationHelp>().PlayAnimation();
                }
                // Looping mixing music, stopped by path on finish or failure.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix, 1, true, false);
                if (m_BlenderProcess >= 1)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding, 1, 0);
                    m_isBlenderFinish = true;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.foodcoloring10g);
                    }
                    StepEnd();
                    return;
                }
                // Same top-down, once-only stage checks as the hand mixer, so at most one stage
                // applies per call.
                if (m_BlenderProcess >= 0.75f && !m_isEletricStep3)
                {
                    if (m_sliderStar3 != null)
                    {
                        m_sliderStar3.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar3.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_4.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isEletricStep3 = true;

                }
                if (m_BlenderProcess >= 0.5f && m_BlenderProcess < 0.75f && !m_isEletricStep2)
                {
                    if (m_sliderStar2 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);
                        m_sliderStar2.SetActive(true);
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar2.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_3.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isEletricStep2 = true;
                }
                if (m_BlenderProcess >= 0.25f && m_BlenderProcess < 0.5f && !m_isEletricStep1)
                {
                    if (m_sliderStar1 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0);
                        m_sliderStar1.SetActive(true);
	                    print("0----------------1"+m_sliderStar1.name);
                        GameObject goo = Instantiate(Resources.Load("Prefab/Start") as GameObject);
                        goo.transform.SetParent(m_sliderStar1.transform);
                        goo.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                        goo.GetComponent<Particle2DSystem>().sortingOrder = 100;
                        goo.GetComponent<Particle2DSystem>().Play();
                        goo.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                    }
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_2.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(1, 1, 1), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                    m_isEletricStep1 = true;
                }
                // As with the hand mixer, the flag is set only past 0.11, so below that the _1
                // sprite is added again on each call.
                if (m_BlenderProcess < 0.25f && m_BlenderProcess > 0 && !m_isEletricStep0)
                {
                    if (m_BlenderProcess > 0.110)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_even, 1, 0);
                        m_isEletricStep0 = true;
                    }
                    mixture.SetActive(false);
                    m_color.SetActive(false);
                    string url = "4MarshmallowWands/5/mixture" + seletColor + "_1.png";//根据颜色，播放搅拌进度文件
                    var offset = new Vector2(0.05f, -0.40f);
                    bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
                    m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(0, 0, 0), -1);//碗子入场设置
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
                }
                m_isOnBlenderMix = true;
            }
        }

        /// <summary>
        /// On completion the bar is removed and both mixers are locked against dragging and slide
        /// off to x = 10 over 0.8 s. Each exit tween destroys its mixer and then calls EndStepAfterExit.
        /// </summary>
        protected override void StepEnd()
        {
            // The bar is hidden and destroyed before the mixers start leaving.
            if (progressSlider)
            {
                progressSlider.SetActive(false);
                Destroy(progressSlider);
            }
            if (normalBlender != null)
            {
                if (!String.IsNullOrEmpty(m_Blender1SpriteStr))
                {
                    normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
                }
                // Drag is turned off before the tween so the mixer cannot be grabbed while it
                // exits.
                normalBlender.GetComponent<MySpriteDrag>().enabled = false;
                normalBlender.transform.DOMoveX(10f, 0.800f).SetEase(Ease.InOutBack).OnComplete(
                () => { Destroy(normalBlender); EndStepAfterExit(); });

            }
            if (elecBlender != null)
            {
                // The electric animation is stopped and its plain sprite restored, as on
                // hover-out.
                m_mixer.GetComponent<AnimationHelp>().StopAnimation(true);
                m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
                
                m_isMixing = false;
                elecBlender.GetComponent<MySpriteDrag>().enabled = false;
                elecBlender.transform.DOMoveX(10f, 0.800f).SetEase(Ease.InOutBack).OnComplete(
                () => { Destroy(elecBlender); EndStepAfterExit(); });
            }

        }



        void ResetGame()
        {
            // Undoes both a partial mix and the abort lock: music, pang, finish and mixing flags,
            // stars, all eight stage flags and both progress values.
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);//重置游戏
            pang.SetActive(false);
            m_isBlenderFinish = false;
            m_isOnBlenderMix = false;
            progressSlider.SetActive(false);
            // The star references are looked up again from the bar's children.
            m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
            m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
            m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;
            m_sliderStar1.SetActive(false);
            m_sliderStar2.SetActive(false);
            m_sliderStar3.SetActive(false);
            m_isBlenderStep0 = false;
            m_isBlenderStep1 = false;
            m_isBlenderStep2 = false;
            m_isBlenderStep3 = false;
            m_isEletricStep0 = false;
            m_isEletricStep1 = false;
            m_isEletricStep2 = false;
            m_isEletricStep3 = false;
            m_BlenderTimer = 0f;
            m_BlenderProcess = 0f;
            progressSlider.GetComponent<Slider>().normalizedValue = 0f;
            // With the trigger cleared, the next hover takes the first-time branch again, showing
            // the bar and calling Moveout on the other mixer.
            m_isBlenderTrigger = false;
            mixture.SetActive(true);
            // m_color is not reactivated. The base color returns as a Container sprite from the
            // same path Start used, drawn on the inherited itemsortingLayerName at order 10.
            string url = "4MarshmallowWands/4/color" + seletColor + ".png";//根据颜色，播放搅拌进度文件
            var offset = new Vector2(0.05f, -0.40f);
            bowl.GetComponent<Container>().PourFood(true, 0.50f, 0, true);//碗子颜色设置
            m_mixFood = bowl.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, offset, new Vector3(0, 0, 0), -1);//碗子入场设置
            m_mixFood.GetComponent<SpriteRenderer>().sortingLayerName=itemsortingLayerName;
            m_mixFood.GetComponent<SpriteRenderer>().sortingOrder=10;
            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);//容器位置设置
        }
        /// <summary>
        /// Registered on _nextButtonClick in Start.
        /// </summary>
        void nextButtonClick()
        {
            goStep(5);
        }
        /// <summary>
        /// Lets the exit-tween lambdas run the base StepEnd after this override's cleanup; each
        /// mixer still present in StepEnd calls it once.
        /// </summary>
        void EndStepAfterExit()
        {
            base.StepEnd();
        }
    }
}
