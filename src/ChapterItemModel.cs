/*
 * Wraps a chapter's data for data binding: Title and Background read straight from the wrapped
 * data, while LevelItemList starts empty and replacing it through the setter raises a change
 * notice named LevelItemList.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.Chicken;


    public class ChapterItemModel : BindableObject {

        private ChapterData nestData;

		private ObservableList<LevelItemModel> levelItemList;

        public ChapterItemModel(ChapterData data) {
            nestData = data;
            levelItemList = new ObservableList<LevelItemModel>();
        }

		public ObservableList<LevelItemModel> LevelItemList {
			get {
				return levelItemList;
			}
			set {
				SetProperty<ObservableList<LevelItemModel>> (ref levelItemList, value, "LevelItemList");
			}
		}

        public string Title {
            get {
                return nestData.ItemName;
            }
        }

        public string Background {
            get {
                return nestData.Background;
            }
        }

    }
