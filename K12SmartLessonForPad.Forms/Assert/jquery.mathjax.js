/* Blank placeholder: the script the question pages of "62" (FrmHtmlPresenter) run after their body. */
