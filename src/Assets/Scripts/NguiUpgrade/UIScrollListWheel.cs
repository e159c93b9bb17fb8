using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;
using Debug = BelmeZa.Debug;

/// <summary>
/// Scroll list whose indices wrap modulo Children.Count, so the list loops like a wheel. Every
/// override falls back to the base behaviour when ValidWheelCondition is false.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Table")]
[System.Serializable]
public class UIScrollListWheel : UIScrollList
{
    #region  variables
	public bool m_WheelScroll;
    private int m_FirstIndexWheel = 0;
    private int m_LastIndexWheel = 0;
    private System.Action m_CallbackEndInit;

    #endregion

    // Debug logger
    private LogWrapper mLog = Debug.GetLogger(typeof(UIScrollListWheel));

    /// Condition to activate the system of wheel scrolling
	public virtual bool ValidWheelCondition
    {
        get 
        {
            //Condition to do a wheel scrolling
            return m_WheelScroll && m_QtyMaxDisplay <= Children.Count && m_QtyMaxDisplay > 0;
        }
    }

    // Do a modulo count on the children quantity
    protected override int IndexStart
    {
        get
        {
            return m_IndexStart;
        }
        set
        {
            if (value != m_IndexStart)
            {
                // The value is always wrapped, even outside wheel mode. Children must not be empty
                // here, or the modulo divides by zero.
                SetIndexStart(ModCount(value));
            }
        }
    }

    protected override int GetIndexCenter()
    {
        return m_IndexCenter;
        
    }

    // Do a modulo count on the children quantity
    protected override int GetIndexEnd()
    {
        // With 10 children, m_IndexStart 8 and QtyToDisplay 5, the end is ModCount(12) = 2.
        return ValidWheelCondition ?  ModCount(m_IndexStart + QtyToDisplay - 1) : m_IndexStart + QtyToDisplay - 1;
    }

    // Do a modulo count on the children quantity
    protected override void SetIndexCenter(int a_IndexCenter)
    {
        m_IndexCenter = ValidWheelCondition ? ModCount(a_IndexCenter) : a_IndexCenter;
    }

    // Return a modulo from a_Value and children count
    protected int ModCount(int a_Value)
    {
        return Mod(a_Value,Children.Count);
    }

    // Return a modulo between a_Value and a_Mod
    protected int Mod(int a_Value, int a_Mod)
    {
        //Vériication del'index négatif
        if (a_Value >= 0)
        {
            return a_Value % a_Mod;
        }
        else
        {
            //Calcul de l'index inversé
            int invert = a_Value * -1;

            invert %= a_Mod;

            return invert == 0 ? 0 :  (a_Mod - invert);
        }
    }

	protected override void RefreshPosition()
    {
         
        if (!ValidWheelCondition)
        {
            //pattern base
            base.RefreshPosition();
            return;
        }
		//Nous n'avons pas 2 model dans la liste pas besoin de calcul des positions
		if (Children.Count <= 1)
			return;

        // The center child must already have its position. The Count/2 children before it are laid
        // out backwards, each one from its neighbour nearer the center, so the loop order matters.
        // Example: with 7 children and center 0, first is 4, the backward pass places 6, 5, 4 and
        // the forward pass places 1, 2, 3, so last is 3.
        m_FirstIndexWheel = ModCount(m_IndexCenter - (m_Children.Count/2));
        for (int i = m_IndexCenter - 1; i >= m_IndexCenter - (m_Children.Count / 2); i--)
        {
            int index = ModCount(i);
            m_Children[index].m_Position = RepositionVariableSize(index, true);
        }
        
        // The forward pass stops when it wraps round to m_FirstIndexWheel, so every child is
        // placed exactly once.
        for (int i = m_IndexCenter + 1; ModCount(i) != m_FirstIndexWheel; i++)
        {
            int index = ModCount(i);
            m_Children[index].m_Position = RepositionVariableSize(index, false);
            m_LastIndexWheel = i;
        }
        m_LastIndexWheel = ModCount(m_LastIndexWheel);
	}
	

    protected override Vector3 RepositionVariableSize(int a_Index, bool a_PositionOnStart)
    {
        if (!ValidWheelCondition)
        {
            //pattern base
            return base.RepositionVariableSize(a_Index, a_PositionOnStart);
        }

        ChildData l_ChildData = m_Children[a_Index];
        Bounds l_bound = l_ChildData.m_Bounds;
        Vector3 l_NextPosition = Vector3.zero;
        Vector3 l_PositionRef = Vector3.zero;

        //On récupère d'index a coté pour calculer la nouvelle position
        int l_IndexModel = a_PositionOnStart ? a_Index + 1 : a_Index - 1;

        //on vérfie l'index pour les début et fin de liste on utilise pas IndexStart et i etc... pour éviter les effets de bord
        l_IndexModel = ModCount(l_IndexModel);

        l_PositionRef = m_Children[l_IndexModel].m_Position;

        //On déffini la position du nouvel model
        l_NextPosition = SetPosition(l_bound);

        //on utilise le padding pour ajouter nos model
        if (m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            // Gap is neighbour extent + padding + own extent. Example: neighbour at x 0 with
            // extent 50, padding 10 and own extent 40 gives x -100 on the start side. Vertically
            // the start side goes up (+y).
            l_NextPosition.x = a_PositionOnStart ? l_PositionRef.x - m_Children[l_IndexModel].m_Bounds.extents.x - PaddingX - m_Children[a_Index].m_Bounds.extents.x : l_PositionRef.x + m_Children[l_IndexModel].m_Bounds.extents.x + PaddingX + m_Children[a_Index].m_Bounds.extents.x;
        }
        else
        {
            l_NextPosition.y = a_PositionOnStart ? l_PositionRef.y + m_Children[l_IndexModel].m_Bounds.extents.y + PaddingY + m_Children[a_Index].m_Bounds.extents.y : l_PositionRef.y - m_Children[l_IndexModel].m_Bounds.extents.y - PaddingY - m_Children[a_Index].m_Bounds.extents.y;
        }

        //On retourne la nouvelle position
        return l_NextPosition;
    }

    protected override void RefreshPositionDisplay()
    {
        if (!ValidWheelCondition)
        {
            //pattern base
            m_IgnoreConstraint = false;
            base.RefreshPositionDisplay();
            return;
        }
        m_IgnoreConstraint = true;
        RefreshPosition();

        for (int i = 0; i < QtyToDisplay; i++)
        {
            // A clear started in between stops the placement loop.
            if (m_ClearProcessActive)
            {
                return;
            }
            int tmpIndex = ModCount(m_IndexStart + i);

            if (m_Children[tmpIndex] != null && m_Children[tmpIndex].m_Model != null)
            {
                m_Children[tmpIndex].m_Model.transform.localPosition = m_Children[tmpIndex].m_Position;
            }
        }

    }

    #region Model module manipulator

    protected override void AddEndModel(int a_IndexCenter)
    {
        if (!ValidWheelCondition)
        {
            //pattern base
            base.AddEndModel(a_IndexCenter);
            return;
        }

        //On test si on est pas le déplacement est correct 
        if (QtyToDisplay - 1 - ModCount(a_IndexCenter - IndexStart) < m_BufferIndex)
        {
            //On enlève l'index de départ
            RemoveItemInternal(IndexStart);
            //On incrémente l'index de départ pour pouvoir récupérer le bon index au prochain refresh
            IndexStart++;
            ScrollableRenderer l_Model = GetModelIndexFromPool(IndexEnd);
            //On ajoute un model en fonction de l'index de départ et de la fin de la liste
            AddItemInternal(IndexEnd, l_Model, false);
        }
    }

    protected override void AddBeginModel(int a_IndexCenter)
    {
        if (!ValidWheelCondition)
        {
            //pattern base
            base.AddBeginModel(a_IndexCenter);
            return;
        }


        //On déclenche un test pour voir si le joueur est dans la bonne zone
        if (QtyToDisplay - 1 - ModCount(IndexEnd - a_IndexCenter) < m_BufferIndex)
        {
            //On enlève le dernier index visible de la liste
            RemoveItemInternal(IndexEnd);
            // The setter wraps, so 0 becomes Children.Count - 1.
            IndexStart--;
            //On récupère un model dans le pool pour le nouvel index
            ScrollableRenderer l_Model = GetModelIndexFromPool(IndexStart);
            //On ajoute un object au début d'affichage
            AddItemInternal(IndexStart, l_Model, true);
        }
    }

    protected override int GetUpdateModelCenter()
    {
		if (!ValidWheelCondition)
        {
            return base.GetUpdateModelCenter();
        }

        int l_IndexCenter = m_IndexCenter;
        float l_CamPosition = 0;

		#region ChangeStart
		Vector2 l_BorderIndex = GetBorderPos(ModCount(l_IndexCenter));

        //Récupérration la position de la camera
        l_CamPosition = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? m_CamTrans.localPosition.x : m_CamTrans.localPosition.y * -1;

        if (l_CamPosition < l_BorderIndex.x)
        {
            //on actualise ici l'index central
            l_IndexCenter--;

            // The search stops at index 0 going back and at Count - 1 going forward. The result is
            // not wrapped here and can be -1 when stepping back from 0.
            for (; l_IndexCenter > 0; l_IndexCenter--)
            {
                if (l_CamPosition > GetBorderPos(ModCount(l_IndexCenter)).x)
                {
                    break;
                }
            }
        }
        else if (l_CamPosition > l_BorderIndex.y)
        {
            //on actualise l'index
            l_IndexCenter++;

            for (; l_IndexCenter < m_Children.Count - 1; l_IndexCenter++)
            {
                if (l_CamPosition < GetBorderPos(ModCount(l_IndexCenter)).y)
                {
                    break;
                }
            }
        }
		#endregion ChangeEnd
        return l_IndexCenter;
    }

    #endregion

    #region Function Coroutine Initscroll

    public override void InitScrollList(int a_IndexStart, int a_Velocity, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, System.Action a_CallbackEndInit)
    {
        if (!m_WheelScroll)
        {
            base.InitScrollList( a_IndexStart,  a_Velocity,  a_QtyToDisplay,  a_DatasModel,  a_CallbackEndInit);
            return;
        }

        // A second init is refused until the list has been cleared.
        if (m_InitScrollStart || m_InitScrollDone)
        {
            Debug.LogError("[IGLOO] ScrollList: Try to start two Initscroll at the same time, clear the scrollList is init befor or check multiple call! ", this);
            return;
        }
        //On active le process 
        m_InitScrollStart = true;


        if (m_AllowLayerAlteration)
        {
            //On enlève l'affichage sur les caméra
            m_LayerMaskCam = m_Cam.cullingMask;
            m_Cam.cullingMask = 0;
        }

        if (m_ScrollBar != null && a_DatasModel.Count <= 0)
        {
            m_ScrollBar.foregroundWidget.gameObject.SetActive(false);
        }

        //On mets a jour le UIDRagCamera avec la valeur centerOnChild avant de le desactiver
        m_DraggableCam.CenterOnChild = m_CenterOnChild;

        //On initialise la liste pour pool les models
        m_QtyMaxDisplay = a_QtyToDisplay % 2 == 1 ? a_QtyToDisplay : a_QtyToDisplay + 1;
        // In wheel mode every child gets a model, not just a window.
        QtyToDisplay = a_DatasModel.Count;
        // Clamped to [0, Count - 1]. For example, 12 with 10 items gives 9, and an empty list
        // gives 0.
        m_IndexInit = Mathf.Min(a_IndexStart, Mathf.Max(0, a_DatasModel.Count - 1));
        m_IndexCenter = 0;
        m_IndexStart = 0;
        m_BufferIndex = m_QtyMaxDisplay / 2;
        // The previous callback is unsubscribed first so repeated inits do not stack callbacks.
        m_OnEndInitScroll -= m_CallbackEndInit;
        m_CallbackEndInit = a_CallbackEndInit;
        m_OnEndInitScroll += a_CallbackEndInit;
        m_VelocityScrollToInit = a_Velocity;
        m_IgnoreScrollbarEvent = true;
        m_CamTrans.localPosition = Vector3.zero;
        m_Trans.localPosition = Vector3.zero;
        

        //On mets les child en fonction du SawpArray 
        for (int i = 0; i < a_DatasModel.Count; i++)
        {
            m_Children.Add(new ChildData(new Bounds(), null, a_DatasModel[i]));
        }

        //On stoppe le coroutine si celle ci est déja en cours
        StopCoroutine("PoolModel");
        //On démarre la  Coroutine de chargement des différents model
        StartCoroutine("PoolModel");
    }

    #endregion

    #region Function OnProgress

    protected override void InitProgress()
    {
		if (!ValidWheelCondition)
        {
            base.InitProgress();
        }
        else
        {
            // InitScrollList only checks m_WheelScroll. With too few children, loading still falls
            // back to the base progress here.
            StartCoroutine("InitProgressiveWheel");
        }
    }

    /// <summary>
    /// InitProgreessiveWheel
    /// </summary>
    /// <returns></returns>
    protected IEnumerator InitProgressiveWheel()
    {

        //On attend une frame pour que le AddInternal puisse traiter toutes ces modifications
        yield return null;


        if (Children.Count > 0)
        {
            //On positionne le decalage par rapport a l'index d'initialisation "a rajouter ici le traitement sur l'index 0 de l'initialisation 
            //pour pouvoir la placer au centre du panel"
            int l_IndexInit = m_VelocityScrollToInit == 0 ? m_IndexInit : 0;

            //On met a jour la position de l'item
            m_Children[l_IndexInit].m_Position = SetPosition(m_Children[l_IndexInit].m_Bounds);

            //on initialise l'index center 
            m_IndexCenter = l_IndexInit;
            
            //On déclare l'index start en fonction de l'index d'init et de l'index du milieu
            IndexStart = ModCount( l_IndexInit - HalfQtyTodisplay);

            //On invalide les position des models
            RefreshPosition();

            //on corrige la position en fonction d'un drag (envoyé a l'index le plus proche)
            SetAlignmentScroll();

            //On récupère un model dans la liste model
            ScrollableRenderer l_Model = GetModelIndexFromPool(l_IndexInit);

            //On ajoute le Model pour l'index d'initialisation final
            AddItemInternalInit(l_IndexInit, l_Model);

            for (int f = 0; f < QtyToDisplay; f++)
            {
                //On récupère l'indexModel
                int l_IndexModel = ModCount(IndexStart + f);

                // The init index already received its model above.
                if (l_IndexModel != l_IndexInit)
                {
                    //On récupère un model dans la liste model
                    ScrollableRenderer l_newModel = GetModelIndexFromPool(l_IndexModel);

                    //On ajoute le Model pour l'index d'initialisation final
                    AddItemInternal(l_IndexModel, l_newModel, false);
                }
                //On attend la fin de frame ci nécessaire (par exemple à la 10ème itération)
                if ((f + 1) % m_ItemsListedPerFrame == 0)
                    yield return null;
            }
        }
        EndInitScroll();

        //Condition pour pouvoir bouger dans  le uiScrollist
        m_IgnoreConstraint = ValidWheelCondition ? true : false;
    }

    /// <summary>
    /// AddItemInternal
    /// </summary>
    /// <param name="a_Index"></param>
    /// <param name="a_ModelObject"></param>
    /// <param name="a_PositionOnStart"></param>
    /// 
    protected override void AddItemInternal(int a_Index, ScrollableRenderer a_ModelObject, bool a_PositionOnStart)
    {
        base.AddItemInternal(ValidWheelCondition ? ModCount(a_Index) : a_Index, a_ModelObject, a_PositionOnStart);
              	
    }

    protected override void AddItemInternalInit(int a_Index, ScrollableRenderer a_ModelObject)
    {
        base.AddItemInternalInit(ValidWheelCondition ? ModCount(a_Index) : a_Index, a_ModelObject);
               	
    }

    
    /// <summary>
    /// RemoveItemInternal
    /// </summary>
    /// <param name="a_Index"></param>
    /// <returns></returns>
    protected override void RemoveItemInternal(int a_Index)
    {
        base.RemoveItemInternal(ValidWheelCondition ? ModCount(a_Index) : a_Index);
    }

    #endregion

    public override void ScrollTo(int a_Index, float a_Velocity, SpringPosition.OnFinished a_Callaback)
    {
        if (!ValidWheelCondition)
        {
            base.ScrollTo(a_Index, a_Velocity, a_Callaback);
            return;
        }
        //On calcule la pos du scroll 
        if (a_Index < m_Children.Count && a_Index >= 0)
        {
            SpringPosition.Begin(m_CamTrans.gameObject, Children[a_Index].m_Position, a_Velocity);
            SpringPos.worldSpace = false;
            SpringPos.onFinished = a_Callaback;

        }
        else
        {
            Debug.LogWarning("[IGLOO] Scrollist: Try to scroll to index " + a_Index + " but is out List" );
            return;
        }
    }

    public override void AddEntry(DataModelScroll a_ModelObject)
    {
        // The wheel path is only used once the list, with the new entry, reaches m_QtyMaxDisplay
        // children.
        if (!m_WheelScroll || Children.Count + 1 < m_QtyMaxDisplay)
        {
            base.AddEntry(a_ModelObject);
            return;
        }
        else
        {
			RData l_PanelScrollRef = null;
			foreach (RData l_rData in m_PoolModel.Keys)
				if (l_rData == a_ModelObject.m_PanelScrollRef)
					l_PanelScrollRef = l_rData;

            // A pooled model is added only when none exist for this reference or the pool holds
            // fewer than m_QtyMaxDisplay. The lookup below needs that pool entry to exist.
            if (l_PanelScrollRef == null || m_PoolModel[l_PanelScrollRef].m_QtyPool < m_QtyMaxDisplay)
                AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);

            //On stock les infos dans un child data
            ChildData l_NewDataChild = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);

            //On ajoute le child au append list
            m_Children.Add(l_NewDataChild);

            QtyToDisplay = m_Children.Count;

            //on calcule la position
            RefreshPosition();

            //On test si on ajoute un model
                if (ModCount(IndexEnd + 1) <= IndexStart)
                {
                    ScrollableRenderer l_Model = GetModelIndexFromPool(Children.Count - 1);

                    //On ajoute au bout
                    AddItemInternal(Children.Count -1, l_Model, false);

					if (ModCount(IndexEnd + 1) < IndexStart)
					{
						if (IndexCenter < ModCount(IndexEnd + 1) && IndexCenter != Children.Count)
						{
							RemoveItemInternal(IndexStart);
							IndexStart++;
						}
						else
							RemoveItemInternal(IndexEnd + 1);
					}
                }
            //maj des positions
            RefreshPositionDisplay();

            //on vérifie si on repasse en mode drag free
            CheckAutoFreezeDrag();

            //Mise a jour du SetScrollbars
            SetScrollbars();
        }
    }

    public override void RemoveEntry(int a_Index)
    {
        if (!m_WheelScroll || QtyToDisplay > m_Children.Count - 1)
        {

            // IndexCenter is set to 0 for one refresh and then restored before the base removal.
            if (IndexStart > IndexCenter)
            {
				IndexStart = 0;
			}

			int l_indexCenterRef = IndexCenter;
			IndexCenter = 0;
			RefreshPositionDisplay();
			IndexCenter = l_indexCenterRef;

            base.RemoveEntry(a_Index);
            return;
        }

        if (a_Index < 0 || a_Index >= m_Children.Count)
        {
            Debug.LogError("[IGLOO] UiScrolllist : Error remove index " + a_Index + " To Scolllist");
            return;
        }

        bool l_IsActive = Children[a_Index].m_Model != null;

        //On supprime le model par rapport a l'index demandé
        if (l_IsActive)
            RemoveItemInternal(a_Index);

        //On récupère les position
        float l_positionRef = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? Children[a_Index].m_Position.x : Children[a_Index].m_Position.y * -1;
        float l_PositionNext = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? Children[IndexCenter].m_Position.x : Children[IndexCenter].m_Position.y * -1;

        //On supprime le child dans la liste
        m_Children.RemoveAt(a_Index);

        QtyToDisplay = m_Children.Count;

        //On remet a jours les indexinfo
        if (a_Index < m_IndexStart)
            IndexStart--;

        //on mets a jour l'info IndexCenter
        if (a_Index < m_IndexCenter)
            IndexCenter--;

		int l_IndexCenterRef = IndexCenter;

		if (l_IsActive)
		{
			//On récupère un nouvel item
			ScrollableRenderer l_Model = GetModelIndexFromPool(Children.Count);

			//On test le model ajouté
			if (l_positionRef < l_PositionNext)
			{
				//à gauche du centre
				//on positionne le model a la start index
				IndexStart--;
				AddItemInternal(IndexStart, l_Model, false);
			}
			else if (l_positionRef == l_PositionNext)
			{
				//On enlève l'index centrale
				IndexCenter--;

				AddItemInternal(IndexEnd, l_Model, false);
                RefreshPosition();
                IndexCenter = l_IndexCenterRef;
			}
			else
			{
				//On positionne le model à la fin
				AddItemInternal(IndexEnd, l_Model, false);
			}
		}

        RefreshPositionDisplay();

        //on vérifie si on repasse en mode drag free
        CheckAutoFreezeDrag();

        //Mise a jour du SetScrollbars
        SetScrollbars();
    }

    public override void InsertEntry(int a_Index, DataModelScroll a_ModelObject)
    {
        if (!m_WheelScroll || QtyToDisplay > m_Children.Count - 1)
        {
            base.InsertEntry(a_Index, a_ModelObject);
            return;
        }

        if (a_Index < 0 || a_Index >= m_Children.Count)
        {
            if (a_Index >= m_Children.Count)
            {
                AddEntry(a_ModelObject);
            }
            else
            {
                Debug.LogError("[IGLOO] UiScrolllist : Error Insert index " + a_Index + " To Scolllist replace action by an AddEntry!");
            }
            return;
        }

        //On vérifie que le model pool existe
        if (!m_PoolModel.ContainsKey(a_ModelObject.m_PanelScrollRef))
            //On créé un model pour notre pool
            AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);

        //On récupère les information du model à ajouter
        //On controle si le child est valide
        bool l_IsActive = Children[a_Index].m_Model != null && !(a_Index == IndexStart);

        //On récupère les position
        float l_positionRef = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? Children[a_Index].m_Position.x : Children[a_Index].m_Position.y * -1;
        float l_PositionNext = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? Children[IndexCenter].m_Position.x : Children[IndexCenter].m_Position.y * -1;

        //On stock les infos dans un child data
        ChildData l_NewDataChild = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);

        //On ajoute le child au append list
        m_Children.Insert(a_Index, l_NewDataChild);

        QtyToDisplay = m_Children.Count;
        //On affiche pas le model Center

        if (a_Index < m_IndexCenter)
            IndexCenter++;

        // The start also moves when the insert lands at or before it.
        if (l_IsActive || a_Index <= IndexStart)
            IndexStart++;

		if (l_IsActive)
		{
			//On récupère un nouveau model
			ScrollableRenderer l_Model = GetModelIndexFromPool(Children.Count);

			if (l_positionRef < l_PositionNext && a_Index != IndexStart)
			{
				//On supprime l'index en première position
				RemoveItemInternal(IndexStart);

				//On ajoute à la position voulu
				AddItemInternal(a_Index, l_Model, false);

                //On incrémente l'index start
                IndexStart++;

            }
            else if (l_positionRef > l_PositionNext)
			{
				//On enlève l'index centrale
				IndexCenter--;

				//On enleve un nouveau model
				RemoveItemInternal(IndexEnd + 1);

				//On ajoute à la position voulu
				AddItemInternal(a_Index, l_Model, false);
                // Positions are rebuilt with the center stepped back, then the center is put back.
                RefreshPosition();
                IndexCenter++;
            }
            else if (l_positionRef == l_PositionNext)
			{
				//On enleve un nouveau model
				RemoveItemInternal(IndexEnd + 1);

				//On ajoute à la position voulu
				AddItemInternal(a_Index, l_Model, false);
			}
		}

        RefreshPositionDisplay();

        //on vérifie si on repasse en mode drag free
        CheckAutoFreezeDrag();

        //Mise a jour du SetScrollbars
        SetScrollbars();

    }

    protected override ScrollableRenderer GetModelIndexFromPool(int a_Index)
    {

        return base.GetModelIndexFromPool(ValidWheelCondition ? ModCount(a_Index) : a_Index);
    }

    /// <summary>
    /// Function to get the Size of the scroll available depending on the amount of elements
    /// </summary>
    /// <returns></returns>
    protected override Vector2 GetSizeScroll()
    {
        if (!ValidWheelCondition)
        {
            return base.GetSizeScroll();
        }
        Vector2 l_Vector = Vector2.zero;

        // This uses the first and last wheel indices from the last RefreshPosition, so that must
        // run first. Example for y: first at 100 and last at -100, both with extent 20, give 240.
        ChildData l_minPosition = Children[m_FirstIndexWheel];
        ChildData l_maxPosition = m_Children[m_LastIndexWheel];

        l_Vector.x = Mathf.Abs(l_maxPosition.m_Position.x + (l_maxPosition.m_Bounds.extents.x) - l_minPosition.m_Position.x - l_minPosition.m_Bounds.extents.x);
        l_Vector.y = Mathf.Abs((l_minPosition.m_Position.y + l_minPosition.m_Bounds.extents.y) - (l_maxPosition.m_Position.y - l_maxPosition.m_Bounds.extents.y));

        return l_Vector;
    }


}
