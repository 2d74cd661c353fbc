/*
 * Lists the projects from the server as name and number rows. A pick starts ScanLoop with the
 * project's number in the "Project" extra. In offline mode no query is made, so the list is empty
 * and nothing can be picked.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Stregkodescanner.Adapters;
using Torlatec.ClientTools.DataModel;

namespace Stregkodescanner
{
    /// <summary>
    /// Lists the projects; a pick scans into the project journal with that project number.
    /// </summary>
    [Activity(Label = "Projekter")]
    public class ProjectSelection : Activity
    {
        ListView projectList;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.selectProject);
            SetContentView(Resource.Layout.project_selection_layout);

            projectList = FindViewById<ListView>(Resource.Id.projectList);
            projectList.ItemClick += ProjectList_ItemClick;

            var projects = new List<ProjectItem>();
            if (!Common.OfflineMode)
            {
                foreach (var project in await Common.CApi.Query<ProjectClient>())
                    projects.Add(new ProjectItem { Name = project.Name, Number = project.Number });
            }

            // The adapter is set in both modes, so offline the screen still shows a list, just an
            // empty one.
            projectList.Adapter = new ProjectAdapter(this, projects);
        }

        private void ProjectList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var selectedProject = (ProjectItem)projectList.GetItemAtPosition(e.Position);

            var scanLoopActivity = new Intent(this, typeof(ScanLoop));
            // Unlike OrderSelection, OrderMode is left untouched here, and the project's Number is
            // passed as a string.
            scanLoopActivity.PutExtra("Project", selectedProject.Number);
            StartActivity(scanLoopActivity);
        }
    }
}
