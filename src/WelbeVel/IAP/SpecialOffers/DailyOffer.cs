using UnityEngine;
using System;
using WelbeVel.TimeHelper;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using System.Collections.Generic;
using WelbeVel;

namespace WelbeVel.IAP.SpecialOffers
{
	/// <summary>
	/// Runs the daily offer as a state machine: find an offer for today's weekday, optionally wait
	/// out its delay, pick a product, then count down until it expires and search again.
	/// </summary>
	public class DailyOffer : SpecialOfferBase
	{
		//IAPProduct that will appear after the daily offer expires
		[IAPProductsName]
		public string DefaultProduct;
		

		public List<DailyOfferInfo> Offers = new List<DailyOfferInfo>();

		//Values that are serialized
		protected List<DailyOfferData> offersData = new List<DailyOfferData>();
		/// <summary>
		/// -1 means no offer is active; GetProduct then falls back to DefaultProduct. This value
		/// and offersData are what Save and Load persist.
		/// </summary>
		protected int currentProductIndex = -1;
		protected int nextProductIndex;
		/// <summary>
		/// Weekday recorded when WaitADay starts, so the wait ends as soon as the weekday changes.
		/// </summary>
		protected DayOfWeek dailyAvailableWeek;
		[NonSerialized]
		protected bool dataLoaded;

		protected StateMachine<State> state;
		protected enum State
		{
			None,
			FindNextSuitableDaily,
			WaitForDelay,
			ResetDailyTime,
			CountDown,
			WaitADay,
		}

		public DailyOffer() { state = new StateMachine<State>(this); }

		/// <summary>
		/// True only while counting down; every other state shows the default product.
		/// </summary>
		public override bool IsSpecialOffer { get { return state.currentState == State.CountDown; } protected set { } }

		public override void Initialize() { if(!dataLoaded) Load(); }
		public override void Update() { state.Update(); }

		/// <summary>
		/// Check if the time has passed.
		/// </summary>
		protected virtual void InitializeSpecialOffer()
		{
			DateTime curTime =	DateTime.Now;
			// With no configured offers the index is reset and no state is set, so the machine
			// stays idle.
			if(Offers == null || Offers.Count == 0) { currentProductIndex = -1; return; }
			//is product outdated
			if(GetProduct() != null) Debug.Log("Initialize: "+ GetProduct().ID);


			if(currentProductIndex >= 0 && currentProductIndex < Offers.Count)
			{	
				DailyOfferInfo currentOffer = Offers[currentProductIndex];
				// offersData is indexed in step with Offers, so loaded data must have at least as
				// many entries as Offers.
				DailyOfferData currentData = offersData[currentProductIndex];
				// Ticks from DateTime.Now, so stored times follow local clock changes.
				if(currentData.CountDownTime - curTime.Ticks <= 0)
				{
					Analytics.AnalyticsManager.CreateEvent("Purchases", "Special Offer " + GetProduct().ID +" has expired");
					state.SetState(State.FindNextSuitableDaily);
				}
				else
					state.SetState(State.CountDown);
			}
			else 
				state.SetState(State.FindNextSuitableDaily);
		}
		
		/// <summary>
		/// Sets the next CountDown time.
		/// </summary>
		protected virtual void SetOfferTime(int index)
		{
			DailyOfferInfo dailyOfferInfo = Offers[index];
			DailyOfferData dailyOfferData = offersData[index];
			DateTime curTime =  DateTime.Now;

			// With CustomTime the countdown starts now and the next offer may appear after
			// countdown plus delay. For example, a 6h countdown and a 2h delay set the next
			// allowed start 8h from now.
			if(dailyOfferInfo.CustomTime)
			{
				dailyOfferData.CountDownTime = curTime.Add(dailyOfferInfo.CountDownTime.GetTimeSpan()).Ticks;
				dailyOfferData.NextOfferDelay = curTime.Add(dailyOfferInfo.NextOfferDelay.GetTimeSpan() + 
				                                            dailyOfferInfo.CountDownTime.GetTimeSpan()).Ticks;
			}
			else
			{
				// Without CustomTime the offer ends at 23:59:59 today, and the next-offer time is
				// that same moment.
				DateTime endTime = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,23,59,59); //New offer at 00:00:00 next day;
				dailyOfferData.CountDownTime = endTime.Ticks;
				dailyOfferData.NextOfferDelay = endTime.Ticks; 
			}
		}

		/// <summary>
		/// Sets the new IAP product for that day
		/// </summary>
		protected virtual void SetNewIAPProduct(int index)
		{
			DailyOfferInfo dailyOfferInfo  = Offers[index];
			DailyOfferData dailyOfferData = offersData[index];
			// An offer with no product ids keeps its previous CurrentProduct.
			if(dailyOfferInfo.ProductIds.Count == 0) return;
			List<ProductOrderInfo> productList = new List<ProductOrderInfo>();
			//Find only those IAPProducts that are not purchased/active
			for(int i = 0; i< dailyOfferInfo.ProductIds.Count; i++)
			{
				string productID = dailyOfferInfo.ProductIds[i];
				IAPProduct iapProduct = IAPInfo.GetIAPProduct(productID);
				// Only unpurchased products are candidates; productList keeps each one's position
				// in ProductIds through Index.
				if(iapProduct.IsPurchased == false)
				{
					ProductOrderInfo productItem = new ProductOrderInfo();
					productItem.Index = i;
					productItem.ProductId = productID;
					productItem.IAPProduct = iapProduct;
					productList.Add(productItem);
				}
			}
			//Set the next IAPProduct
			switch(dailyOfferInfo.ProductOrder)
			{
				case ProductOrder.InOrder:
				// Moves to the next unpurchased product, wrapping around. When none are left,
				// CurrentIndex becomes 0 and the product becomes -1, so GetProduct returns
				// DefaultProduct.
				dailyOfferData.CurrentIndex = productList.Count == 0 ? 0 : (dailyOfferData.CurrentIndex + 1) % productList.Count; //Get next index
				int productIndex = productList.Count == 0 ? -1 : productList[dailyOfferData.CurrentIndex].Index;					//Get the real position within the list
				// If the next pick is the product just shown, it steps two places instead. With a
				// single candidate, (i+1)%1 is 0, so the same product is picked again.
				if(dailyOfferData.CurrentProduct == productIndex)
				{
					//Check to see if we have the same IAPProduct, if so, skip it
					dailyOfferData.CurrentIndex = productList.Count == 0 ? 0 : (dailyOfferData.CurrentIndex + 1) % productList.Count;
					dailyOfferData.CurrentProduct = productList.Count == 0 ? -1 : productList[dailyOfferData.CurrentIndex].Index;
				}
				else
					dailyOfferData.CurrentProduct = productIndex;
				break;
				case ProductOrder.Random:
				// Range(int,int) excludes the upper bound, so the index stays within productList.
				dailyOfferData.CurrentProduct = productList.Count == 0 ? -1 : productList[Mathf.RoundToInt(UnityEngine.Random.Range(0, productList.Count))].Index;
				break;
			}
		}

		/// <summary>
		/// This is the end day of the daily offer, ie. the date is set both at initialize and at each new offer
		/// </summary>
		/// <returns><c>true</c>, if end day was checked, <c>false</c> otherwise.</returns>
		protected bool CheckEndDay(int index)
		{
			// A configured EndDay below zero means the offer has no end limit.
			if(Offers[index].EndDay < 0)
				return true;
			// Returns true while the stored end is still ahead. Stored EndDay is 0 until
			// SetDayCount sets it on activation, which also counts as ahead.
			return offersData[index].EndDay == 0 || offersData[index].EndDay > DateTime.Now.Ticks;
		}

		protected virtual void Begin_FindNextSuitableDaily()
		{
			DateTime curTime = DateTime.Now;
			bool isDailyOffer = false;
			long delayTime = long.MaxValue;
			int dailyIndex = 0;
			//we wait at least one day before initializing IAPProducts when time reaches close to 23:59:59
			if(curTime.Hour == 23 && curTime.Minute == 59){ state.SetState(State.WaitADay); return;}	
			//We only allow one IAPProduct to be seen per day
			for(int i = 0; i < Offers.Count; i++)
			{
				// Data shorter than Offers aborts the search without changing state, which leaves
				// the machine in FindNextSuitableDaily.
				if(i >= offersData.Count) { Debug.LogError("Something went horribly wrong here"); return; } 
				DailyOfferInfo dailyInfo = Offers[i];
				DailyOfferData dailyData = offersData[i];
				//check to see if the IAPProduct is still active
				bool isActive = dailyData.StartDay <= curTime.Ticks && CheckEndDay(i);
				if(curTime.DayOfWeek == dailyInfo.Week && //Do we have the same day? 
				   !IsProductDisabled(dailyInfo.ProductIds) && //Is our IAPProduct actually active
				   !dailyData.Complete && isActive) //Has it been completed for the day
				{
					// Among eligible offers the one ready soonest wins; a delay that has already
					// passed counts as 0, so the first ready offer is kept.
					long nextOfferDelay = Math.Max(0, dailyData.NextOfferDelay - curTime.Ticks);
					if(nextOfferDelay < delayTime)
					{
						isDailyOffer = true;
						delayTime = nextOfferDelay;
						dailyIndex = i;
					}
				} 
			}
			//if we found something suitable, check to see if it's in the waiting room
			if(isDailyOffer)
			{
				DailyOfferInfo dailyInfo = Offers[dailyIndex]; 
				DailyOfferData dailyData = offersData[dailyIndex]; 
				long timeleft = dailyData.NextOfferDelay - curTime.Ticks;
				if(timeleft <= 0)
				{
					//its time to accept the offer!
					currentProductIndex = dailyIndex;
					// Fixes the end day on first activation when CountDaysAfterActivate is set.
					SetDayCount(currentProductIndex);
					state.SetState(State.ResetDailyTime);
				}
				else
				{
					//It is not at that time yet
					//Wait for the moment it arrives 
					currentProductIndex = -1;
					nextProductIndex = dailyIndex;
					state.SetState(State.WaitForDelay);
				}
			}
			else
			{
				currentProductIndex = -1;
				state.SetState(State.WaitADay);
			}
		}
		
		/// <summary>
		/// Tells listeners no special offer is shown while waiting.
		/// </summary>
		protected virtual void Begin_WaitForDelay() { CallNewOfferEvent(this, false ); }
		protected virtual void Update_WaitForDelay()
		{
			DailyOfferData dailyData = offersData[nextProductIndex]; 
			if(dailyData.NextOfferDelay - DateTime.Now.Ticks <= 0)
			{
				currentProductIndex = nextProductIndex;
				state.SetState(State.ResetDailyTime);
			}
		}
		
		/// <summary>
		/// The time must be set before the product is chosen, and both before Save, so the
		/// persisted data matches the new countdown.
		/// </summary>
		protected virtual void Begin_ResetDailyTime()
		{
			SetOfferTime(currentProductIndex);
			SetNewIAPProduct(currentProductIndex);
			Save();
			state.SetState(State.CountDown);
		}
		
		/// <summary>
		/// Listeners learn an offer is live; GetProduct now returns the picked product.
		/// </summary>
		protected virtual void Begin_CountDown() { CallNewOfferEvent(this, true ); }
		protected virtual void Update_CountDown()
		{
			DailyOfferData dailyData = offersData[currentProductIndex]; 
			if(dailyData.CountDownTime - DateTime.Now.Ticks <= 0)
			{
				Analytics.AnalyticsManager.CreateEvent("Purchases", "Special Offer " + GetProduct().ID +" has expired");
				state.SetState(State.FindNextSuitableDaily);
			}
		}

		protected virtual void Begin_WaitADay()
		{
			dailyAvailableWeek = DateTime.Now.DayOfWeek;
			CallNewOfferEvent(this, false ); 
		}
		protected virtual void Update_WaitADay()
		{
			// Compares weekdays only, so the wait ends at the next midnight, not 24 hours later.
			if(DateTime.Now.DayOfWeek != dailyAvailableWeek)
				state.SetState(State.FindNextSuitableDaily);
		}

		public virtual DateTime GetEndTime()
		{
			// A default DateTime or a zero TimeSpan means nothing is counting down.
			if(currentProductIndex < 0) return new DateTime();
			return new DateTime(offersData[currentProductIndex].CountDownTime);
		}
		
		public virtual TimeSpan GetCountDownTime()
		{
			if(currentProductIndex < 0) return new TimeSpan();
			DateTime endDate = new DateTime(offersData[currentProductIndex].CountDownTime);
			TimeSpan cdTime = endDate.Subtract(DateTime.Now);
			// Clamped so a time already past reads as zero rather than negative.
			if(cdTime.Ticks < 0) return new TimeSpan();
			return cdTime;
		}
		
		//This is called by specialoffer ui menu and the rest, returns the current IAPProduct
		public override IAPProduct GetProduct()
		{
			if(IAPInfo == null) return null;
			// Loads lazily, so a UI call before Initialize still sees the saved state.
			if(!dataLoaded) Load();
			if(currentProductIndex >= 0 && currentProductIndex < Offers.Count)
			{
				DailyOfferInfo dailyInfo = Offers[currentProductIndex];
				DailyOfferData dailyData = offersData[currentProductIndex]; 
				if(dailyData.CurrentProduct != -1)
					return IAPInfo.GetIAPProduct(dailyInfo.ProductIds[dailyData.CurrentProduct]);
			}
			return IAPInfo.GetIAPProduct(DefaultProduct);
		}
		
		//Save save save!
		public virtual void Save()
		{
			// Keys combine the runtime type name and id, so each offer asset of each subclass has
			// separate saved data.
			string typeName = GetType().Name;
			SecurePlayerPrefs.SetInt(typeName + "_Index_" + id, currentProductIndex);
			SecurePlayerPrefs.SetString(typeName + "_OffersDataList_" + id, offersData.XmlSerializeToString());
			ZPlayerPrefs.Save();
		}
		public virtual void DeleteSaveData()
		{
			string typeName = GetType().Name;
			ZPlayerPrefs.DeleteKey(typeName + "_Index_" + id);
			ZPlayerPrefs.DeleteKey(typeName + "_OffersDataList_" + id);
		}
		
		//Load load load
		public virtual void Load()
		{
			string typeName = GetType().Name;
			currentProductIndex = SecurePlayerPrefs.GetInt(typeName + "_Index_" + id, -1);
			// Missing or unreadable saved data yields null, which rebuilds the defaults from
			// Offers, as does saved data with fewer entries than Offers.
			offersData = SecurePlayerPrefs.GetString(typeName + "_OffersDataList_" + id, String.Empty).XmlDeserializeFromString<List<DailyOfferData>>();
			if(offersData == null || offersData.Count < Offers.Count)
				offersData = CreateDailyOffersData();
			dataLoaded = true;
			InitializeSpecialOffer();
		}
		protected virtual List<DailyOfferData> CreateDailyOffersData()
		{
			List<DailyOfferData> offerDataList = new List<DailyOfferData>();
			for(int i = 0; i < Offers.Count; i++)
			{
				DailyOfferData data = new DailyOfferData();
				DailyOfferInfo info = Offers[i];
				// StartDay and EndDay are stored as absolute ticks counted from the first
				// creation. With CountDaysAfterActivate, EndDay stays 0 until SetDayCount sets it
				// on activation.
				if(!info.CountDaysAfterActivate) data.EndDay = DateTime.Now.AddDays(info.EndDay).Ticks;
				data.StartDay = DateTime.Now.AddDays(info.StartDay).Ticks;
				offerDataList.Add(data);
			}
			// The new list is assigned before Save, so it is what gets persisted.
			offersData = offerDataList;
			Save();
			return offerDataList;
		}
		
		//Sets the end day, only used if CountDaysAfterActivate is true
		protected void SetDayCount(int index)
		{
			DailyOfferInfo info = Offers[index];
			// Set only once, while EndDay is still 0, so later activations don't push the end
			// further out.
			if(offersData[index].EndDay == 0 && info.CountDaysAfterActivate)
				offersData[index].EndDay = DateTime.Now.AddDays(info.EndDay).Ticks;
		}
	}

	[Serializable]
	public class DailyOfferInfo
	{
		public DayOfWeek Week;
		
		/// <summary>
		/// Custom time for the offer, if the offer is to start at another time then 00:00:00.
		/// </summary>
		public bool CustomTime;
		
		/// <summary>
		/// Time left until the offer expires.
		/// </summary>
		[DisplayTime(true, true, true, false)]
		public TimeInfo CountDownTime;
		
		/// <summary>
		/// Time left until the next product appears.
		/// </summary>
		[DisplayTime(true, true, true, false)]
		public TimeInfo NextOfferDelay;
		
		/// <summary>
		/// When true, EndDay days are counted from the first activation instead of from the first
		/// launch.
		/// </summary>
		public bool CountDaysAfterActivate;
		
		[Space]
		public ProductOrder ProductOrder;

		[IAPProductsName]
		public List<string> ProductIds;
		/// <summary>
		/// The day we can start displaying offers, 0 is day of next launch (offers becomes active after that number of days).
		/// </summary>
		public int StartDay = -1;
		
		/// <summary>
		/// The day we can no longer display offers, 0 is day of next launch.
		/// </summary>
		public int EndDay = -1;
	}
	
	[Serializable]
	public class DailyOfferData
	{
		public int CurrentIndex;	//index of the current order
		/// <summary>
		/// -1 means no product is chosen, so the default product is shown.
		/// </summary>
		public int CurrentProduct = -1; //index of the current ProductId (within our ProductIds list)
		public long CountDownTime;			//used to calculate the count down time
		public long NextOfferDelay;			//used to calculate time before the next IAPProduct appears
		public bool Complete;				//indicates that the times have been expended
		public long StartDay;			//An offer could not be valid until after startday has expired
		public long EndDay;				//If not CountDaysAfterActivate is on, this is when the offer expires
	}
	
	public class ProductOrderInfo
	{
		public int Index;
		public string ProductId;
		public IAPProduct IAPProduct;
	}
}
