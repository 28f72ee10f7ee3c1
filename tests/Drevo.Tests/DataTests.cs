using System.Linq;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class DataTests
    {
        public DataTests() { TestPhone.New(); }

        [Fact]
        public void PersonIsSavedUnderItsCodeUpdatedAndDeleted()
        {
            var father = new Person { imageID = 21, FirstName = "Ivan" };
            PersonManager.SavePerson(father);
            Assert.Equal(21, father.ID);
            father.LastName = "Petrov";
            PersonManager.SavePerson(father);
            Assert.Equal("Petrov", PersonManager.GetPerson(21).LastName);
            Assert.Single(PersonManager.GetPersons());
            PersonManager.DeletePerson(father);
            Assert.Null(PersonManager.GetPerson(21));
        }

        [Fact]
        public void ChildrenAndSiblingsAreFoundByCode()
        {
            foreach (var code in new[] { 1, 99, 100, 104, 110, 111, 1001 })
                PersonManager.SavePerson(new Person { imageID = code, IAmGeshwisterOfId = code == 1001 ? 1 : 0 });
            Assert.Equal(new[] { 100, 104, 110 }, PersonManager.GetChildren().Select(p => p.ID).OrderBy(i => i));
            Assert.Equal(1001, PersonManager.GetGeshwisters(1).Single().ID);
            Assert.Empty(PersonManager.GetGeshwisters(21));
        }

        [Fact]
        public void EventsBelongToTheirPerson()
        {
            var ev = new Event { Person_id = 21, Title = "Wedding" };
            EventManager.SaveEvent(ev);
            EventManager.SaveEvent(new Event { Person_id = 22, Title = "School" });
            Assert.NotEqual(0, ev.ID);
            Assert.Equal("Wedding", EventManager.GetEvents(21).Single().Title);
            ev.Title = "Marriage";
            EventManager.UpdateEvent(ev);
            Assert.Equal("Marriage", EventManager.GetEvent(ev.ID).Title);
            EventManager.DeleteEvent(ev);
            Assert.Empty(EventManager.GetEvents(21));
            Assert.Single(EventManager.GetEvents(22));
        }

        [Fact]
        public void PhotosBelongToTheirPerson()
        {
            var photo = new Photo { Person_id = 1, Path = "/a.jpg" };
            PhotoManager.SavePhoto(photo);
            PhotoManager.SavePhoto(new Photo { Person_id = 2, Path = "/b.jpg" });
            photo.Description = "At home";
            PhotoManager.SavePhoto(photo);
            Assert.Equal("At home", PhotoManager.GetPhoto(photo.ID).Description);
            Assert.Equal("/a.jpg", PhotoManager.GetPhotos(1).Single().Path);
            PhotoManager.DeletePhoto(photo.ID);
            Assert.Empty(PhotoManager.GetPhotos(1));
            Assert.Single(PhotoManager.GetPhotos());
        }
    }
}
