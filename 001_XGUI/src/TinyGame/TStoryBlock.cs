/*
 * A scrolling block that owns a child PlayableDirector and drives its timeline by hand from fixed
 * updates. It starts the timeline either on init or on passing the heap, as storyTriggerType
 * chooses.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace TinyGame{

	public class TStoryBlock : TBlock {

		[HideInInspector]
		public PlayableDirector playableDirector;

		public TriggerType storyTriggerType;

		protected System.Action onPlayableDirectorStepTrigger;

		public override void Awake(){

			playableDirector = GetComponentInChildren<PlayableDirector>();
			if(playableDirector){
				playableDirector.timeUpdateMode = DirectorUpdateMode.Manual;

				m_canDestroy = false;

				// Removing the handler before adding it keeps the stop handler registered only
				// once if Awake runs again.
				playableDirector.stopped -= OnPlayableDirectorStep;
				playableDirector.stopped += OnPlayableDirectorStep;

				// When the timeline stops, the block is marked as destroyable again.
				onPlayableDirectorStepTrigger = () =>{
					m_canDestroy = true;
				};
			}

			base.Awake();

			onEnterSight = ()=>{
				TinyGameUtility.Log("StoryBlock onEnterSight");
			};

			if(storyTriggerType == TriggerType.OnInit ){
				onInit = ()=>{
					if(playableDirector == null){
						return;
					}
					playableDirector.Play();
				};
			}

			if(storyTriggerType == TriggerType.OnPassHeap ){
				onPassHeap = ()=>{
					if(playableDirector == null){
						return;
					}
					playableDirector.Play();
				};
			}

		}

		protected void OnPlayableDirectorStep(PlayableDirector director){
			if(onPlayableDirectorStepTrigger != null){
				try{
					onPlayableDirectorStepTrigger();
				}catch(System.Exception e){
					Debug.LogError(e.ToString());
				}
			}
		}

		public override bool CanDestroy(){
			return RealOutOfSight();
		}

		public override void Move(Vector3 displacement){
			base.Move(displacement);

			// The block also moves by the displacement scaled by the manager's blockSpeedScale, on
			// top of whatever base.Move does.
			this.transform.position += displacement * TinyGameManager.instance.blockSpeedScale;
		}

		public override void OnUpdate(){
			base.OnUpdate();
		}

		public override void OnFixedUpdate(){
			base.OnFixedUpdate();

			// Because the update mode is Manual, the timeline advances only here, by one fixed
			// step per physics tick while it is not paused.
			if(playableDirector && playableDirector.state != PlayState.Paused){
				playableDirector.playableGraph.Evaluate(Time.fixedDeltaTime);
			}
		}

	}
	

}
