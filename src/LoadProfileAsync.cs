/*
 * Shows a loading view on the calling activity, then on a background thread works out a person
 * identifier and starts PersonDetailsScreen with it, the gender value and the caller's type name.
 */
using Android.Content;
using Android.OS;
using System;

namespace Drevo
{
    public class LoadProfileAsync : AsyncTask
    {
        int iv_id;
        string ivName;
        int gender;
        /// <summary>
        /// Typed dynamic so members such as loading resolve at runtime on the concrete activity;
        /// both constructors cast to Activity.
        /// </summary>
        dynamic context;

        public LoadProfileAsync(int iv_id, int gender, Context context)
        {
            this.gender = gender;
            this.iv_id = iv_id;
            this.context = (Android.App.Activity)context;
        }

        public LoadProfileAsync(string iv_id, int gender, Context context)
        {
            this.gender = gender;
            this.ivName = iv_id;
            this.context = (Android.App.Activity)context;
        }


        protected override void OnPreExecute()
        {
            base.OnPreExecute();
            context.loading.Visibility = Android.Views.ViewStates.Visible;
        }


        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            dynamic ivID;
            try
            {
                // A nonzero int id becomes its resource name; zero uses the string from the second
                // constructor.
                ivID = iv_id != 0 ? context.Resources.GetResourceName(iv_id) : ivName;
            }
            catch
            {
                // If the id is no resource, the number itself becomes the identifier.
                ivID = iv_id.ToString();
            }

            StartPersonDetails(ivID, gender);
            return true;
        }

        private void StartPersonDetails(string ivID, int isme)
        {
            var intent = new Intent(context, typeof(PersonDetailsScreen));
            intent.PutExtra("ivID", ivID);
            // The gender value is sent under the key isMe.
            intent.PutExtra("isMe", isme);
            intent.PutExtra("parentAc", context.GetType().ToString());
            context.StartActivity(intent);
        }
    }
}
