        /// <summary>
        /// Base for missions that are set up by Start and then polled by Check. Subclasses set
        /// isOver and isSuccess themselves. The read-only properties expose those flags along with
        /// the mandatory and rewarded flags, and only Reward sets the rewarded flag.
        /// </summary>
        public abstract class AbstractMission
    {
        protected bool isMandatory;
        bool isRewarded;
        
        protected bool isOver;
        protected bool isSuccess;
        
        // Update missions checker
        public abstract void Check();
        public abstract void Start();
        
        //## PUBLIC

        public bool IsMandatory
        {
            get
            {
                return isMandatory;
            }
        }

        public bool IsOver
        {
            get
            {
                return isOver;
            }
        }

        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
        }

        public bool IsRewarded
        {
            get
            {
                return isRewarded;
            }
        }
        

        /// <summary>
        /// Sets the rewarded flag. MissionDestroy's override calls this first and then marks its UI
        /// as a success.
        /// </summary>
        public virtual void Reward()
        {
            isRewarded = true;
        }

    }
