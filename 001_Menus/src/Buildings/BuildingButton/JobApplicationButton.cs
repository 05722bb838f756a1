/*
 * Shows one job's name, salary and optionally an icon on a button, and reports that job to the
 * government building when the button is selected. SetJob stores the job, sets the localized term
 * and the SALARY parameter, and colors the button by application state through
 * ButtonStateColorEffects.
 */
using I2.Loc;
using Jobs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Buildings.BuildingButton {
	/// <summary>
	/// Job application buttons show in the government building.
	/// </summary>
	public class JobApplicationButton : MonoBehaviour, ISelectHandler {
		[SerializeField] GovernmentBuilding _governmentBuilding;
		[SerializeField] Localize _jobLabel;
		[SerializeField] Image _icon;
		[SerializeField] Button _button;
		[SerializeField] LocalizationParamsManager _salaryLabel;
		[SerializeField] ButtonStateColorEffects _colorEffects;
		Job _job;
		public Button Button => _button;
		public Job Job => _job;

		/// <summary>
		/// This overload also swaps the icon, and SetNativeSize resizes the image to the sprite's
		/// own pixel size.
		/// </summary>
		public void SetJob(Job job, Sprite sprite, int applicationState) {
			SetJob(job, applicationState);
			_icon.sprite = sprite;
			_icon.SetNativeSize();
		}

		public void SetJob(Job job, int applicationState) {
			_job = job;
			_jobLabel.SetTerm(job.Name);
			// For a salary of 500 the parameter becomes "$500".
			_salaryLabel.SetParameterValue("SALARY", "$" + job.Salary, true);
			_colorEffects.SetColorState(applicationState);
		}
		
		public void OnSelect(BaseEventData eventData) {
			// Passes the stored job, which stays null until SetJob has been called.
			_governmentBuilding.OnJobSelected(_job);
		}
	}
}
