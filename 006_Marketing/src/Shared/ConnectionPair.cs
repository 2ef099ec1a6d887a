/*
 * Pairs two handles, checking their direction once in the constructor so that every instance links
 * a non-input source to an input target, which the read-only properties then expose unchanged.
 */
namespace Shared {
    internal class ConnectionPair
    {
        internal ConnectionPair(Handle source, Handle target)
        {
            // Both checks run before any field is assigned, so a wrongly directed pair throws
            // ArgumentException and no instance is created.
            if (source.IsInput)
            {
                throw new global::System.ArgumentException(StringResources.ReadString(93101), StringResources.ReadString(93144));
            }
            if (!target.IsInput)
            {
                throw new global::System.ArgumentException(StringResources.ReadString(93175), StringResources.ReadString(93220));
            }
            this.source = source;
            this.target = target;
        }

        internal Handle Source
        {
            get
            {
                return this.source;
            }
        }

        internal Handle Target
        {
            get
            {
                return this.target;
            }
        }

        /// <summary>
        /// Readonly, so the checked pairing cannot change after construction.
        /// </summary>
        private readonly Handle source;

        private readonly Handle target;
    }
}
