using Android.App;
using System.Collections.Generic;
using UniversalImageLoader.Core.Listener;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core;
using Android.Widget;
using System;
using Android.OS;
using Android.Provider;
using Android.Graphics;
using System.Linq;
using Android.Net;
using Android.Views;
using Android.Content;

namespace Drevo
{
 
    class TabGaleryFragment : Android.Support.V4.App.Fragment
    {
        protected Person person;
        protected Photo newPhoto;
        protected GridView gv;
        protected string photoLocation;
        ImageButton galleryButton;
        ImageButton cameraButton;

        public IList<Photo> photos;

		public static TabGaleryFragment newInstance(Person person)
		{
			return new TabGaleryFragment() { person = person };
		}
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
            base.OnCreateView(inflater, container, savedInstanceState);
			if (person == null)
				person = ((PersonDetailsScreen)Activity).person;
			// Use this to return your custom View for this Fragment
			View view = inflater.Inflate(Resource.Layout.ScrollView, container, false);

			// Initialize UIL
			ImageLoader.Instance.Init(ImageLoaderConfiguration.CreateDefault(Activity.BaseContext));
            gv = view.FindViewById<GridView>(Resource.Id.gridView);
            UpdateGallery();
            gv.Adapter = new ImageAdapter(this);

            gv.ItemClick += (object sender, AdapterView.ItemClickEventArgs args) =>
            {
                Intent intent_photo = new Intent(Activity, typeof(OperatePhoto));
                intent_photo.PutExtra("person_id", photos[args.Position].Person_id);
                intent_photo.PutExtra("photo_id", photos[args.Position].ID);
                StartActivity(intent_photo);
            };

            gv.ItemLongClick += (object sender, AdapterView.ItemLongClickEventArgs e) =>
            {
                PopupMenu delete_popmenu = new PopupMenu(Activity, e.View);
                delete_popmenu.Inflate(Resource.Menu.delete_image_menu);
                delete_popmenu.MenuItemClick += (object sender1, PopupMenu.MenuItemClickEventArgs e1) => {
                    Managers.FileManager.DeletePic(photos[e.Position].Path);
                    Managers.PhotoManager.DeletePhoto(photos[e.Position]);
                    UpdateGallery();
                    ImageAdapter adapter = (ImageAdapter)gv.Adapter;
                    adapter.NotifyDataSetChanged();
                };
                delete_popmenu.Show();
            };

            galleryButton = view.FindViewById<ImageButton>(Resource.Id.imageButton1);
            cameraButton = view.FindViewById<ImageButton>(Resource.Id.imageButton2);

            galleryButton.Click +=(object sender, System.EventArgs e) =>
            {
                if(person.ID != 0)
                AddPicture();
                else
                    Toast.MakeText(Activity, GetString(Resource.String.add_person_first_message), ToastLength.Short).Show();
            };

            cameraButton.Click += (object sender, System.EventArgs e) =>
            {
                if(person.ID != 0)
                TakeAPicture();
                else
                    Toast.MakeText(Activity, GetString(Resource.String.add_person_first_message), ToastLength.Short).Show();
            };


			return view;
		}

        void UpdateGallery()
		{
			photos = new List<Photo>();
			if (person.ID != 0)
				photos = Managers.PhotoManager.GetPhotos(person.ID);
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);
            
		}

		void AddPicture()
		{
			var imageIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
			StartActivityForResult(imageIntent, 0);
		}

		void TakeAPicture()
		{
			Intent intent = new Intent(MediaStore.ActionImageCapture);
            photoLocation = Managers.FileManager.DrevoPicStorage + person.imageID + "/" + Managers.FileManager.GenRandom(8) + ".jpg";
            Managers.FileManager.CheckPathExists(Managers.FileManager.DrevoPicStorage + person.imageID);
			intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(photoLocation)));
			StartActivityForResult(intent, 2);

		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			ImageAdapter adapter = (ImageAdapter)gv.Adapter;

			if (requestCode == 0 && resultCode == (int)Result.Ok)
			{
				var pickedImage = data.Data;
                newPhoto = new Photo();
				Managers.FileManager.filePath = ((PersonDetailsScreen)Activity).GetPathToImage(pickedImage);
				Managers.FileManager.CopyNewPic(person.imageID);
				newPhoto.Path = Managers.FileManager.newPicPath;
				newPhoto.Person_id = person.imageID;
				Managers.PhotoManager.SavePhoto(newPhoto);
				UpdateGallery();
				adapter.NotifyDataSetChanged();

			}


			if (requestCode == 2 && resultCode == (int)Result.Ok)
			{
                newPhoto = new Photo();
				newPhoto.Path = photoLocation;
				newPhoto.Person_id = person.imageID;
				Managers.PhotoManager.SavePhoto(newPhoto);
				UpdateGallery();
				adapter.NotifyDataSetChanged();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				default:
					return base.OnOptionsItemSelected(item);

			}
		}

		internal class ViewHolder : Java.Lang.Object
		{
			internal ImageView imageView;
			internal ProgressBar progressBar;
		}

        public class ImageAdapter : BaseAdapter
        {
            LayoutInflater inflater;
            DisplayImageOptions options;
            public TabGaleryFragment context;

			public ImageAdapter(TabGaleryFragment c)
			{
				context = c;
                inflater = LayoutInflater.From(context.Activity.BaseContext);

                options = new DisplayImageOptions.Builder()
                    .ShowImageOnLoading(Resource.Drawable.ic_picture_stub)
                    .ShowImageOnFail(Resource.Drawable.ic_picture_stub)
                    .CacheInMemory(true)
                    .CacheOnDisk(true)
                    .ConsiderExifParams(true)
                    .BitmapConfig(Bitmap.Config.Rgb565)
                    .Build();
			}

            public override int Count
            {
                get
                {
                    return context.photos.Count();
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return 0;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ViewHolder holder;
                View view = convertView;
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.item_grid_image, parent, false);
                    holder = new ViewHolder();
                    holder.imageView = view.FindViewById<ImageView>(Resource.Id.image);
                    holder.progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress);
                    view.Tag = holder;
                }
                else
                {
                    holder = (ViewHolder)view.Tag;
                }

                ImageLoader.Instance.DisplayImage("file://" + context.photos[position].Path, holder.imageView, options, new ImageLoadingListener(
                    (string X, View Y, Bitmap Z) => { holder.progressBar.Visibility = ViewStates.Gone; },
                    (string X, View Y) => { holder.progressBar.Progress = 0; holder.progressBar.Visibility = ViewStates.Visible; },
                    (string X, View Y, FailReason Z) => { holder.progressBar.Visibility = ViewStates.Gone; }),
                    new ImageLoadingProgressListener((imageUri, _view, current, total) =>
                    {
                        holder.progressBar.Progress = (int)(100.0f * current / total);
                    }));

                return view;
            }
        }
		
    }
}
