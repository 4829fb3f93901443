using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIHandlers
{
    /// <summary>
    /// Reads and writes the atlas and sprite of every UISprite found under a gateway behaviour, by
    /// GameObject; an unregistered object reads as no sprite and ignores writes.
    /// </summary>
    public class UISpriteWrapper : UIComponentWrapper<UISprite>
    {
        public virtual void InitializeUISpriteWrapper(MonoBehaviour uiComponentGateway)
        {
            InitializeWrapper(uiComponentGateway);
        }

        /// <summary>
        /// Unlike SetSpriteName, the sprite is then put on whole pixels.
        /// </summary>
        public virtual void ChangeSprite(GameObject spriteObject, string replacementSprite)
        {
            Set(spriteObject, sprite =>
            {
                sprite.spriteName = replacementSprite;
                sprite.MakePixelPerfect();
            });
        }

        public virtual void ChangeSpriteAtlas(GameObject spriteObject, UIAtlas atlas)
        {
            Set(spriteObject, sprite => sprite.atlas = atlas);
        }

        public virtual string GetSpriteName(GameObject spriteObject)
        {
            UISprite sprite = Get(spriteObject);
            return sprite != null ? sprite.spriteName : null;
        }

        public virtual void SetSpriteName(GameObject spriteObject, string spriteName)
        {
            Set(spriteObject, sprite => sprite.spriteName = spriteName);
        }

        public virtual bool GetIsValid(GameObject spriteObject)
        {
            UISprite sprite = Get(spriteObject);
            return sprite != null && sprite.isValid;
        }

        public virtual Vector4 GetBorder(GameObject spriteObject)
        {
            UISprite sprite = Get(spriteObject);
            return sprite != null ? sprite.border : new Vector4(0f, 0f, 0f, 0f);
        }
    }
}
