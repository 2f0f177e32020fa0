/*
 * Labels the location markers under this object when the scene starts. Start reads the current
 * city from GameCanvasControl and copies that city's name list and the shared sprite-index list
 * into arrays. It hands them to assignlocationandName, which shuffles both arrays together and
 * walks the child transforms in order, giving each child's LocationControl one sprite and name
 * pair. A city with no matching branch leaves the markers as they are.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationGenerator : MonoBehaviour
{
    /// <summary>
    /// Marker sprites are chosen per child through the values in Location_Index, so each of those
    /// values must be a valid index into this array.
    /// </summary>
    public Sprite[] locationSprite = new Sprite[8];
        public List<string> Paris_Locations;
        public List<string> NewYorkLocations;
        public List<string> LondonLocations;
        public List<string> CairoLocations;
        public List<string> PisaLocations;
        public List<string> MoscowLocations;
        public List<string> AgraLocations;
        public List<string> BrazilLocations;
        public List<string> SanFranciscoLocqtions;
        public List<string> SydneyLocations;
    

    /// <summary>
    /// Shared by every city. After shuffling, entry t pairs with name t, so it needs at least as
    /// many entries as the longest city list.
    /// </summary>
    public List<int> Location_Index;

    /// <summary>
    /// In-place Fisher–Yates shuffle that applies the same swap to both arrays, so a name keeps its
    /// sprite index. Random.Range with int bounds excludes the upper bound, so r runs from t to the
    /// last index; with three names at t = 1, r is 1 or 2.
    /// </summary>
    private void ReshuffleLocation(string[] location,int[] locationPosition)
    {
         for (int t = 0; t < location.Length; t++ )
        {
            string tmp = location[t];

            int p = locationPosition[t];
               int r = Random.Range(t, location.Length);
               location[t] = location[r];
               locationPosition[t] = locationPosition[r];
               location[r] = tmp;
               locationPosition[r] = p;

        }
    }
    void Start()
    {

        // Each branch is a separate if, and the city holds one enum value, so at most one branch
        // runs. Egypt, Italy and India use the Cairo, Pisa and Agra lists.
        if(GameCanvasControl.Instance.City == GameCanvasControl.CityName.NewYork)
        {

            string[] Locations = NewYorkLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();

            assignlocationandName(Locations, LocationIndex);
        }

        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.Sydney)
        {
            
            string[] Locations = SydneyLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();

            assignlocationandName(Locations,LocationIndex);
        }

        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.London)
        {

            string[] Locations = LondonLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }

        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.Paris)
        {

            string[] Locations = Paris_Locations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }
        if(GameCanvasControl.Instance.City == GameCanvasControl.CityName.Egypt)
        {
            string[] Locations = CairoLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }
        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.Italy)
        {
            string[] Locations = PisaLocations.ToArray();      
            int[] LocationIndex = Location_Index.ToArray();         
             assignlocationandName(Locations, LocationIndex);     
        }
        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.Moscow)
        {
            string[] Locations = MoscowLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }
        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.India)
        {
            string[] Locations = AgraLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }


        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.SanFrancisco)
        {

            string[] Locations = SanFranciscoLocqtions.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }
        if (GameCanvasControl.Instance.City == GameCanvasControl.CityName.Brazil)
        {

            string[] Locations = BrazilLocations.ToArray();
            int[] LocationIndex = Location_Index.ToArray();
            assignlocationandName(Locations, LocationIndex);
        }





    }
    private void assignlocationandName(string[] locations,int[] locationIndex)
    {
        ReshuffleLocation(locations,locationIndex);
        int count = 0;
        // Iterating a Transform yields its direct children in hierarchy order, and each child must
        // carry a LocationControl.
        foreach (Transform LocationLine in transform)
        {
            
           
            LocationLine.GetComponent<LocationControl>().setSpriteAndName(locationSprite[locationIndex[count]], locations[count]);
            count++;
            // Wrapping lets there be more markers than names: with three names and five children,
            // the children get entries 0, 1, 2, 0, 1.
            if(count >= locations.Length)
            {
                count = 0;
            }
        }
    }
}
